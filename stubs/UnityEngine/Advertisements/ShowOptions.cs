// Stand-in for Unity Ads: UnityEngine.Advertisements.ShowOptions, where the result of showing an ad goes.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
