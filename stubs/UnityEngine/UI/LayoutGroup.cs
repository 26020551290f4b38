// Stand-in for UnityEngine.UI.HorizontalLayoutGroup and VerticalLayoutGroup (Unity UI): data only, no layout.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Defaults to MiddleCenter here, while Unity's layout groups default to UpperLeft.
        /// </summary>
        public TextAnchor childAlignment;
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth = true;
        public bool childControlHeight = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
