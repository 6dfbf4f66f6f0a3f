// Stand-in for the Unity engine: UnityEngine.AssetBundle (a bundle holds no assets here).
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return binary != null && binary.Length > 0 ? new AssetBundle() : null;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
        }
    }
}
