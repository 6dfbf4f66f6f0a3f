// Stand-in for the Unity engine: UnityEngine.EventSystems.UIBehaviour.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
