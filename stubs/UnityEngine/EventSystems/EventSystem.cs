// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): data only; the host delivers no input while its object is inactive.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
