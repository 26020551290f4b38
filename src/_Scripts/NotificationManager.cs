/*
 * Manages two daily notifications, numbered 0 and 1, through an Android notifier object reached
 * with AndroidJavaObject. A PlayerData flag turns them on or off, and each change is sent as an
 * analytics design event. initNotification creates the Java references afresh on each call. When
 * notifications are off, it cancels both. Otherwise it handles a notification the user tapped,
 * counting the tap and, for number 1, offering a coin gift. It then schedules each daily
 * notification unless its time of day is within 40 minutes of now.
 */
using System;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
	private static AndroidJavaClass activityClass = null;
	private static AndroidJavaObject activity;
	private static AndroidJavaObject notifier;

    public static bool isEnabled()
    {
    	return PlayerData.m_NotificationsEnabled.Value == 1;
    }
    
    public static void setEnable(bool enable)
    {
    	PlayerData.m_NotificationsEnabled.Value = enable ? 1 : 0;
        if (enable)
        {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NotificationsEnabled");
        }
        else
        {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NotificationsDisabled");
        }
    }

    public static void initNotification(Canvas guiCanvas)
    {
		// Each call replaces the static references with new ones bound to the current activity.
		activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
		notifier = new AndroidJavaObject("com.sylato.notification_library.Notifier", activity);

		// Disabled: clear both tapped flags and stop both notifications, so no tap is reported
		// later.
		if (!isEnabled())
		{
			notifier.Call("setTouched", 0, false);
			notifier.Call("stop", 0);
			notifier.Call("setTouched", 1, false);
			notifier.Call("stop", 1);
			return;
		}

		// The tapped flag is cleared before the analytics events, so the same tap is not counted
		// again on the next focus.
		if (notifier.Call<bool>("getTouched", 0))
		{
			notifier.Call("setTouched", 0, false);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartupFromNotification0");
			PlayerData.m_StartupFromNotificationCount0.Value++;
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartupFromNotificationCount0", PlayerData.m_StartupFromNotificationCount0.Value);
		}
		
		if (notifier.Call<bool>("getTouched", 1))
		{
			// The coins are added only when the player presses Collect, not when the message is
			// shown.
			int coins = Configs.calculateCoinGiftPackage();

			GameManager.instance.showMessage(new DialogContentMessage.Descriptor(
                "Daily coin pack",
                string.Format("Hurray! You gain {0} coins today.", coins),
                "Collect",
                () =>
                {
					PlayerData.m_Coins.Value += coins;
				}
			));
			
			notifier.Call("setTouched", 1, false);
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartupFromNotification1");
			PlayerData.m_StartupFromNotificationCount1.Value++;
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StartupFromNotificationCount1", PlayerData.m_StartupFromNotificationCount1.Value);
		}

		System.DateTime now = System.DateTime.Now;

		// Morning notification.
		System.DateTime dateTimeMorning = new System.DateTime(now.Year, now.Month, now.Day, 7, 2, 0);
		System.TimeSpan spanMorning = dateTimeMorning - now;

		// Absolute distance in minutes from today's 07:02, whether that time is past or ahead. For
		// example, at 06:30 it is 32, so nothing is scheduled; at 08:00 it is 58, so the
		// notification is scheduled.
		float minutesMorning = Mathf.Abs((float) spanMorning.TotalMinutes);
		Debug.Log("Daily morning notification minutes: " + minutesMorning);

		if (minutesMorning >= 40)
		{
			// 60 minutes and 90 minutes.
			int[] nextNotifications = new int[] {60 * 60, 60 * 90};
			// Passes the notification number, the two flagged booleans, title, text, hour 7,
			// minute 2 and the follow-up offsets 3600 and 5400, which the comment above counts as
			// 60 and 90 minutes.
			notifier.Call("scheduleEverydayAt", 0, /*idempotent*/false, /*hidden*/false, "Metrio", "Can you beat your highscore today?", dateTimeMorning.Hour, dateTimeMorning.Minute, nextNotifications);
			Debug.Log("Daily morning notification scheduled!");
		}

		// Afternoon notification.
		System.DateTime dateTimeAfternoon = new System.DateTime(now.Year, now.Month, now.Day, 16, 2, 0);
		System.TimeSpan spanAfternoon = dateTimeAfternoon - now;

		float minutesAfternoon = Mathf.Abs((float) spanAfternoon.TotalMinutes);
		Debug.Log("Daily afternoon notification minutes: " + minutesAfternoon);

		// Same 40-minute window around 16:02; at 15:30 the distance is 32, so nothing is scheduled
		// on this call.
		if (minutesAfternoon >= 40)
		{
			// 60 minutes, 90 minutes and 120 minutes.
			int[] nextNotifications = new int[] {60 * 60, 60 * 90, 60 * 120};
			// Number 1 is the coin pack that the tapped-flag check above turns into a gift.
			notifier.Call("scheduleEverydayAt", 1, /*idempotent*/true, /*hidden*/true, "Metrio coin pack", "Daily reward! Collect them all!", dateTimeAfternoon.Hour, dateTimeAfternoon.Minute, nextNotifications);
			Debug.Log("Daily afternoon notification scheduled!");
		}
    }
}
