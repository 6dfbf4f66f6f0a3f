// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name
        {
            get { return _data != null ? _data.Name : null; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.IsLoaded; }
        }

        public int rootCount
        {
            get { return _data != null ? _data.Roots.Count : 0; }
        }

        internal SceneData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// An empty or default Scene gives an empty array here, while Unity throws for an invalid
        /// or unloaded scene.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return _data != null ? _data.Roots.ConvertAll(root => root.gameObject).ToArray() : new GameObject[0];
        }
    }
}
