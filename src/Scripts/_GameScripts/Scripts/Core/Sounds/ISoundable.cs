/*
 * Contract for objects that play a sound, optionally at a world position.
 */
using UnityEngine;

namespace Core.Sounds
{
    public interface ISoundable
    {
        void PlaySound();
        void PlaySound(Vector3 position);
    }
}
