using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Core.Audio
{
    // Plays the sound group set for each kind of sound of an island object (a mob, a tree, a stone) at its place.
    public class IslandObjectSoundController : MonoBehaviour, IImpactSound
    {
        [System.Serializable]
        public class SoundEntry
        {
            public SoundType Type;
            public SoundData Sound;
        }

        [SerializeField] private List<SoundEntry> _sounds = new List<SoundEntry>();

        public void PlaySingle(SoundType soundType)
        {
            foreach (var entry in _sounds)
            {
                if (entry.Type == soundType && entry.Sound != null && !string.IsNullOrEmpty(entry.Sound.Name))
                {
                    MasterAudio.PlaySound3DAtTransform(entry.Sound.Name, transform);
                    return;
                }
            }
        }
    }
}
