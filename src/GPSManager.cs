/*
 * Sets up the Google Play Games platform with a default configuration, activates it as the Social
 * backend and signs the local user in. The sign-in result is stored in a static flag, which other
 * code reads through IsInitialized before using Social services.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public static class GPSManager
{
	public static bool IsInitialized
	{
		get
		{
			return m_IsInitialized;
		}
	}
	
	public static void init()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
       	
        PlayGamesPlatform.DebugLogEnabled = true;
        
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
    
    	// The callback runs later, so IsInitialized stays false until sign-in finishes.
    	Social.localUser.Authenticate((bool success) => 
    	{
			// Handle success or failure
			m_IsInitialized = success;
			
			if (m_IsInitialized)
			{
				Debug.Log("Google Play Services initialization success.");
			}
			else
			{
				Debug.LogError("Google Play Services initialization failed.");
			}
		});
	}
	
	
	#region Members

	private static bool m_IsInitialized = false;

	#endregion
}
