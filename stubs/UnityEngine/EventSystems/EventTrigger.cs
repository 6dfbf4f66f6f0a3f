// Stand-in for the Unity engine: UnityEngine.EventSystems.EventTrigger.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
