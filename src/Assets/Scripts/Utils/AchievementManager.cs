/*
 * Reports achievement progress through Unity's Social API. Achievement holds an ID, a goal and a
 * completion flag. Its reveal and unlock go through the static instance, which calls
 * Social.ReportProgress with 0 or 100 percent only when GPSManager.IsInitialized. When that is
 * false, no request is sent, the callbacks never run and nothing is logged. The instance is
 * assigned in Awake, so Achievement calls made before then find it null.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementManager : MonoBehaviour
{
    [Serializable]
    public class Achievement
    {
        [SerializeField] private string m_ResourceID;
        [SerializeField] private int m_Goal;
        /// <summary>
        /// Serialized, so it can be preset in the inspector. At runtime it becomes true only when
        /// an unlock reports success.
        /// </summary>
        [SerializeField] private bool m_Completed;

        public Achievement(string resourceID, int goal)
        {
            m_ResourceID = resourceID;
            m_Goal = goal;
        }

        public string ResourceID { get { return m_ResourceID; } }
        public int Goal { get { return m_Goal; } }
        public bool Completed { get { return m_Completed; } }

        public void reveal()
        {
            Action<bool> callback = (success) =>
            {
                if (success)
                {
                    Debug.LogFormat("Achievement revealed: {0}", m_ResourceID);
                }
                else
                {
                    Debug.LogFormat("Cannot reveal an achievement: {0}", m_ResourceID);
                }
            };

            instance.reveal(m_ResourceID, callback);
        }

        public void unlock()
        {
            // An achievement already marked completed sends no request.
            if (!Completed)
            {
                Action<bool> callback = (success) =>
                {
                    if (success)
                    {
                        m_Completed = true;
                        Debug.LogFormat("Achievement unlocked: {0}", m_ResourceID);
                    }
                    else
                    {
                        Debug.LogFormat("Cannot unlock an achievement: {0}", m_ResourceID);
                    }
                };

                instance.unlock(m_ResourceID, callback);
            }
        }
    }

    public static AchievementManager instance;

    private void Awake()
    {
        // If several managers exist, the last one to run Awake becomes the instance.
        instance = this;
    }

    public void reveal(string achievement, Action<bool> onResult)
    {
        if (GPSManager.IsInitialized)
        {
            // Reporting 0 percent reveals a hidden achievement, while 100 percent in unlock marks
            // it as achieved.
            Social.ReportProgress(achievement, 0.0f, onResult);
        }
    }
    
    public void unlock(string achievement, Action<bool> onResult)
    {
        if (GPSManager.IsInitialized)
        {
            Social.ReportProgress(achievement, 100.0f, onResult);
        }
    }
    
    public void showUI()
    {
        if (GPSManager.IsInitialized)
        {
            Social.ShowAchievementsUI();
        }
    }
}
