// Stand-in for Unity's AssetBundle Manager: AssetBundles.AssetBundleManager. No bundle is downloaded here; only the table of first downloads is kept.
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static Dictionary<string, bool> IsFirstDownload = new Dictionary<string, bool>();
    }
}
