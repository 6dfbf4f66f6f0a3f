// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
