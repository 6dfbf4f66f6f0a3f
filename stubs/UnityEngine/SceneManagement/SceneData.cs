// Stand-in for the Unity engine: the state of one loaded scene (its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal SceneData(string name, int buildIndex)
        {
            Name = name;
            BuildIndex = buildIndex;
        }

        internal string Name { get; }

        internal int BuildIndex { get; }

        internal bool IsLoaded { get; set; }

        internal List<Transform> Roots { get; } = new List<Transform>();
    }
}
