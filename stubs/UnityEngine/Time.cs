// Stand-in for UnityEngine.Time (Unity engine): simulated time, a frame being 1/60 s scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime
        {
            get { return timeScale / 60f; }
        }
    }
}
