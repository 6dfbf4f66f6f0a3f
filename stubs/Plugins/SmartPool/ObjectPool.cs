// Stand-in for the SmartPool plug-in: its namespace ObjectPool, which src/ only imports; this empty class gives it a member (the pool itself is SmartPool).
namespace ObjectPool
{
    public class PooledObject : UnityEngine.MonoBehaviour
    {
    }
}
