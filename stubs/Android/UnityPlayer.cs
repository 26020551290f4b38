// Stand-in for the Android player's Java class com.unity3d.player.UnityPlayer: only its currentActivity.
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>
        /// This is a plain object in the stub; on a device the activity is a Java Activity.
        /// </summary>
        public static readonly object currentActivity = new object();
    }
}
