// Stand-in for UnityEngine.Application, RuntimePlatform, Screen, ScreenOrientation and SleepTimeout (Unity engine) on an Android device.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        internal static string s_DataPath;

        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            // Stays null until s_DataPath is set, whereas Unity returns the app's persistent data
            // folder.
            get { return s_DataPath; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        // The device would open it
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout = -2;
    }
}
