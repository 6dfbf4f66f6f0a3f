// Stand-in for the MasterAudio plug-in (Dark Tonic): DarkTonic.MasterAudio.MasterAudio. Plays no sound; keeps the volumes and which sound groups play on which transform.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio _instance;
        private static float _masterVolumeLevel = 1f;
        private static float _playlistMasterVolume = 1f;
        private static readonly Dictionary<Transform, HashSet<string>> _groupsByTransform = new Dictionary<Transform, HashSet<string>>();

        public static MasterAudio Instance
        {
            get { return _instance; }
        }

        public static float MasterVolumeLevel
        {
            get { return _masterVolumeLevel; }
            set { _masterVolumeLevel = value; }
        }

        public static float PlaylistMasterVolume
        {
            get { return _playlistMasterVolume; }
            set { _playlistMasterVolume = value; }
        }

        public static void LoadSingletone()
        {
            if (_instance != null)
            {
                return;
            }

            var go = new GameObject("MasterAudio");
            go.AddComponent<MasterAudio>();
            Object.DontDestroyOnLoad(go);
        }

        public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
        {
        }

        public static void PlaySound3DFollowTransform(string sType, Transform sourceTrans)
        {
            MarkPlaying(sType, sourceTrans);
        }

        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans)
        {
            MarkPlaying(sType, sourceTrans);
        }

        /// <summary>
        /// A group stays playing until StopSoundGroupOfTransform is called or the transform is
        /// destroyed, because no sound here ever ends; in MasterAudio it stops playing when its
        /// clip finishes.
        /// </summary>
        public static bool IsTransformPlayingSoundGroup(string sType, Transform sourceTrans)
        {
            RemoveDestroyedTransforms();
            HashSet<string> groups;
            return sourceTrans != null && _groupsByTransform.TryGetValue(sourceTrans, out groups) && groups.Contains(sType);
        }

        public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
        {
            HashSet<string> groups;
            if (sourceTrans == null || !_groupsByTransform.TryGetValue(sourceTrans, out groups))
            {
                return;
            }

            groups.Remove(sType);
            if (groups.Count == 0)
            {
                _groupsByTransform.Remove(sourceTrans);
            }
        }

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Object.Destroy(gameObject);
                return;
            }

            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private static void MarkPlaying(string sType, Transform sourceTrans)
        {
            if (sourceTrans == null)
            {
                return;
            }

            RemoveDestroyedTransforms();
            HashSet<string> groups;
            if (!_groupsByTransform.TryGetValue(sourceTrans, out groups))
            {
                groups = new HashSet<string>();
                _groupsByTransform.Add(sourceTrans, groups);
            }

            groups.Add(sType);
        }

        private static void RemoveDestroyedTransforms()
        {
            List<Transform> gone = null;
            foreach (var trans in _groupsByTransform.Keys)
            {
                if (trans == null)
                {
                    if (gone == null)
                    {
                        gone = new List<Transform>();
                    }
                    gone.Add(trans);
                }
            }

            if (gone != null)
            {
                foreach (var trans in gone)
                {
                    _groupsByTransform.Remove(trans);
                }
            }
        }
    }
}
