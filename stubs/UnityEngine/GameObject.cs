// Stand-in for the Unity engine: UnityEngine.GameObject.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public GameObject() { }
        public GameObject(string name) { this.name = name; }
        public Transform transform { get; internal set; }
        public T GetComponent<T>() { return default(T); }
        public T AddComponent<T>() where T : Component, new() { return null; }
    }
}
