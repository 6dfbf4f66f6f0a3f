/*
 * Plays an audio clip from a temporary GameObject that carries both the command and its
 * AudioSource. Get builds and configures that object, Execute starts playback either as a one-shot
 * or as the source's assigned clip, and Undo destroys the whole object, optionally once the clip's
 * length has elapsed.
 */
using System.Collections;
using UnityEngine;

namespace Core.Commands
{
    public class CmdPlaySound : MonoCommand
    {
        private AudioSource _audioSource;
        private AudioClip _audioClip;
        private bool _oneShot;
        private bool _autoDestroy;
        public CmdPlaySound()
        {
        }

        public static CmdPlaySound Get(Vector3 soundPos, AudioClip audioClip, bool oneShot, bool loop, bool autoDestroy, bool isStereo)
        {
            var go = new GameObject("SoundPlayer");

            var cmdPlaySound = go.AddComponent<CmdPlaySound>();
            var audioSource = go.AddComponent<AudioSource>();
            go.transform.position = soundPos;
            // True gives a fully 3D blend of 1, false a fully 2D blend of 0.
            audioSource.spatialBlend = isStereo ? 1 : 0;
            cmdPlaySound.Init(audioClip, audioSource, oneShot, loop, autoDestroy);
            return cmdPlaySound;
        }

        private void Init(AudioClip audioClip, AudioSource audioSource, bool oneShot, bool loop, bool autoDestroy)
        {
            _audioClip = audioClip;
            _audioSource = audioSource;
            // Playback waits for Execute instead of starting when the source wakes.
            _audioSource.playOnAwake = false;
            _audioSource.clip = _audioClip;
            _audioSource.loop = loop;
            _oneShot = oneShot;
            _autoDestroy = autoDestroy;
        }

        public override void Execute()
        {
            if (_oneShot)
                _audioSource.PlayOneShot(_audioClip);
            else
                _audioSource.Play();

            if (_autoDestroy) UndoAfterPlayEnds();
        }

        public void UndoAfterPlayEnds()
        {
            StartCoroutine(UndoAfterPlay());
        }

        private IEnumerator UndoAfterPlay()
        {
            // Waits one clip length in scaled time, so a looping clip is still destroyed after one
            // pass.
            yield return new WaitForSeconds(_audioClip.length);
            Undo();
        }

        public override void Undo()
        {
            if(gameObject != null)
            Destroy(gameObject);
        }
    }
}
