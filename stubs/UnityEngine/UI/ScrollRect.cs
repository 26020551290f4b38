// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar (Unity UI): data only, nothing scrolls.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar verticalScrollbar;
    }

    public class Scrollbar : MonoBehaviour
    {
    }
}
