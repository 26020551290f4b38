// Stand-in for UnityEngine.TextAnchor (Unity engine): where content sits in its rectangle.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleCenter
    }
}
