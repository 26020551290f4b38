/*
 * Reports scores to a single leaderboard and opens the leaderboard UI through Unity's Social API.
 * Both calls do nothing until GPSManager has recorded a successful sign-in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
	#region Initializing Methods

	private void Awake()
	{
		instance = this;
	}
	
	#endregion

	public void postScore(int score)
	{
		if (GPSManager.IsInitialized)
		{
			Social.ReportScore(score, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {
				if (success)
				{
					Debug.LogFormat("ReportScore {0} Success", score);
				}
				else
				{
					Debug.LogError("ReportScore Failure");
				}
			});
		}
	}
	
	public void show()
	{
		if (GPSManager.IsInitialized)
		{
			Social.ShowLeaderboardUI();
		}
	}

	public static LeaderboardManager instance = null;
}
