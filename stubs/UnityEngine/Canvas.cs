// Stand-in for UnityEngine.Canvas (Unity engine): data only, no layout or drawing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
