/*
 * Plays its serialized audio clip through a play-sound command, at this object's position or at a
 * given world position, using the stereo and one-shot flags set in the inspector.
 */
using Core.Commands;
using UnityEngine;

namespace Core.Sounds
{
    public class SoundStorage : MonoBehaviour, ISoundable
    {
        [SerializeField] private AudioClip _audioClip;
        [SerializeField] private bool _isStereo;
        [SerializeField] private bool _isOneShot = true;

        public void PlaySound()
        {
            PlaySound(transform.position);
        }

        public void PlaySound(Vector3 position)
        {
            CmdPlaySound command = CmdPlaySound.Get(position, _audioClip, _isOneShot, false, true, _isStereo);
            command.Execute();
        }
    }
}
