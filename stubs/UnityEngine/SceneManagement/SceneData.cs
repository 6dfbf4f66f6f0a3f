// Stand-in for the Unity engine: the state of one loaded scene (its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal SceneData(int handle, string name, int buildIndex)
        {
            Handle = handle;
            Name = name;
            BuildIndex = buildIndex;
        }

        internal int Handle { get; }

        internal string Name { get; }

        internal int BuildIndex { get; }

        internal bool IsLoaded { get; set; }

        internal List<Transform> Roots { get; } = new List<Transform>();
    }
}
