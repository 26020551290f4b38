/*
 * Wraps the Facebook SDK for a Unity scene. The component initializes the SDK on Awake, then
 * offers login, friend invites and link sharing. Each of these reports its outcome through a
 * callback supplied by the caller. Login, invite and share check FB.IsInitialized first and report
 * failure at once when the SDK is not ready. Sharing is rate-limited by a stored timestamp of the
 * last successful share, which canShare and waitMinutes compare against
 * Configs.FacebookTimeIntervalRestriction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FacebookManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static FacebookManager instance = null;

	Action<bool> loginCallback;

	void Awake(){
		instance = this;

		// When the SDK is already initialized, Init is skipped and the app is activated directly.
		if (!FB.IsInitialized) {
			FB.Init(InitCallback, OnHideUnity);
		}
		else{
			FB.ActivateApp ();
		}
	}

	#region Facebook Core Methods
	void InitCallback (){
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}
		
	private void OnHideUnity (bool isGameShown){
		if (!isGameShown) {
			// Pauses game time while the SDK hides the game, and resumes it when the game is shown
			// again.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}
	#endregion

	#region Login / Logout

	public void logIn(Action <bool> loginCallback){
		// Stored in a field because AuthCallback, which the SDK calls later, needs it.
		this.loginCallback = loginCallback;

		if (FB.IsInitialized) {
			var perms = new List<string>(){"public_profile"};
			FB.LogInWithReadPermissions(perms, AuthCallback);
		}
		else{
			loginCallback(false);
		}
	}
		
	public void logOut(){
		if (FB.IsInitialized) {
			FB.LogOut();
		}
	}

	void AuthCallback (ILoginResult result)	{
		if (FB.IsLoggedIn){
			AccessToken aToken = AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);
			foreach(string perm in aToken.Permissions){
				Debug.Log(perm);
			}
		}
		else{
			Debug.Log("User cancelled login");
		}
		// Reached in both branches, so the caller hears back once the SDK responds, with true only
		// when logged in.
		loginCallback(FB.IsLoggedIn);
	}
	#endregion
	#region Invite
	public void invite(ShareData sharedata, Action <int> onResult){
		if (FB.IsInitialized) {
			FacebookDelegate<IAppRequestResult> appRequestCallback = delegate (IAppRequestResult result) {
				if (result == null) {
					onResult(0);
					return;
				}
				if (!string.IsNullOrEmpty (result.Error)) {
					// failed
					onResult(0);
				}
				else if (result.Cancelled){
					//cancelled
					onResult(0);
				}
				else if (!string.IsNullOrEmpty (result.RawResult)){
					//success
					var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
					// The "to" entry holds comma-separated recipient ids, so the part count is the
					// invite count; for example "a,b,c" yields 3.
					var strTo = (string)dict["to"];
					var count = strTo.Split(',').Count();
					onResult(count);
				}
				else{
					//cancelled
					onResult(0);
				}
			};
			 
			FB.AppRequest(
				message: sharedata.description,
				filters: null,
				excludeIds: null,
				maxRecipients: null,
				data: null,
				title: sharedata.title,
				callback: appRequestCallback
			 );
		}
		else{
			onResult(0);
		}
	}

	#endregion

	#region Share

	[Serializable]
	public class ShareData{
		public string to = string.Empty;
		public string link = "https://play.google.com/store/apps/details?id=com.example.puzzlegame";
		public string title = "Test Title";
		public string caption =  "Test Caption";
		public string description = "Test Description";
		public string image = string.Empty;
		public string mediaSource = string.Empty;

		public ShareData(string title, string description){
			this.title = title;
			this.description = description;
		}
	}
		
	/// <summary>
	/// Holds -1 until a share succeeds; canShare and waitMinutes treat any negative value as no
	/// share yet.
	/// </summary>
	PlayerIntValue sharedTimeStamp = new PlayerIntValue ("PlayerFloatValue", -1);

	int now(){
		var baseTime = new DateTime(2017, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Seconds since a fixed UTC base, truncated to int.
		var timestamp = (int) (DateTime.UtcNow - baseTime).TotalSeconds;
		return timestamp;
	}

	public bool canShare(){
		if (sharedTimeStamp.Value < 0)
			return true;

		return now () - sharedTimeStamp.Value >= Configs.FacebookTimeIntervalRestriction;
	}

	public int waitMinutes(){
		if (sharedTimeStamp.Value < 0)
			return 0;
		// Remaining seconds of the interval, integer-divided into whole minutes; with an interval
		// of 3600 and 1500 seconds elapsed, (3600-1500)/60 = 35.
		return (Configs.FacebookTimeIntervalRestriction - (now () - sharedTimeStamp.Value)) / 60;
	}
	public void share(ShareData sharedata, Action <bool> onResult){

		if (!FB.IsInitialized) {
			onResult (false);
			return;
		}
			
		
		FacebookDelegate<IShareResult> shareCallback = delegate (IShareResult result) {
			if (result == null) {
				//failed
				onResult(false);
				return;
			}
			// Only a result with no error, no cancellation and a non-empty raw result counts as
			// success and restarts the share interval.
			if (!string.IsNullOrEmpty (result.Error)) {
				// failed
				onResult(false);
			}
			else if (result.Cancelled){
				//cancelled
				onResult(false);
			}
			else if (!string.IsNullOrEmpty (result.RawResult)){
				//success
				sharedTimeStamp.Value = now ();
				onResult(true);
			}
			else{
				//cancelled
				onResult(false);
			}
		};
			
		// Empty link or image strings are passed as null instead of building a Uri.
		FB.ShareLink(
			contentURL: string.IsNullOrEmpty(sharedata.link)? null: new System.Uri(sharedata.link),
			contentTitle: sharedata.title,
			contentDescription: sharedata.description,
			photoURL: string.IsNullOrEmpty(sharedata.image)? null: new System.Uri(sharedata.image),
			callback: shareCallback
		);
	}

	#endregion
}
