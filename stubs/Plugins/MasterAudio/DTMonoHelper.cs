// Stand-in for the MasterAudio plug-in (Dark Tonic): DarkTonic.MasterAudio.DTMonoHelper.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class DTMonoHelper
    {
        public static void DestroyAllChildren(this Transform tran)
        {
            var children = new List<GameObject>();
            for (var i = 0; i < tran.childCount; i++)
            {
                children.Add(tran.GetChild(i).gameObject);
            }

            foreach (var child in children)
            {
                Object.Destroy(child);
            }
        }
    }
}
