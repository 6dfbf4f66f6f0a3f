// Stand-in for Photon Unity Networking: the namespace Photon, which src/ only imports; this empty base class gives it a member.
namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
