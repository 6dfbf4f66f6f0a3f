/*
 * Holds one promo banner's store link, sprite, load flags and weight for random selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace GALMEZA.Banners
{
    [System.Serializable]
    public class Banner {
        public string marketURL;
        public Sprite sprite;
        public bool IsLoading;
        public bool  IsLoaded ;
        public float ShowRate = 1f;

    }
}
