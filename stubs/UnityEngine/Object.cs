// Stand-in for the Unity engine: UnityEngine.Object.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
