/*
 * Plays a step sound on this object while the character moves, and stops it when movement ends.
 * Each frame the movement source is chosen first: the AIPath desired velocity when that component
 * is enabled, otherwise the CharacterMover input. The result is then passed to UpdateSound, which
 * starts the MasterAudio group only if it is not already playing on this transform.
 */
using Core.Character;
using DarkTonic.MasterAudio;
using Pathfinding;
using UnityEngine;

namespace Core.Audio
{
    [RequireComponent(typeof(AIPath))]
    [RequireComponent(typeof(CharacterMover))]
    public class PlayerStepsSound : MonoBehaviour
    {
        [SerializeField] private SoundData _soundData;

        private AIPath _navMesh;
        private CharacterMover _mover;
        private bool _isPlayerMoves;

        private void Start()
        {
            _mover = GetComponent<CharacterMover>();
            _navMesh = GetComponent<AIPath>();
        }

        private void Update()
        {
            // Only one source is read per frame, so mover input is ignored whenever pathfinding is
            // enabled.
            _isPlayerMoves = _navMesh.enabled
                ? IsPlayerMoves(_navMesh.desiredVelocity)
                : IsPlayerMoves(_mover.GetMoveInput());
            
            UpdateSound(_isPlayerMoves);
        }

        private static bool IsPlayerMoves(Vector3 vector)
        {
            return IsPlayerMoves(vector.sqrMagnitude);
        }

        private static bool IsPlayerMoves(Vector2 vector)
        {
            return IsPlayerMoves(vector.sqrMagnitude);
        }

        private static bool IsPlayerMoves(float sqrMagnitude)
        {
            // Squared length avoids a square root, and any non-zero motion counts: an input of
            // (0.01, 0) gives 0.0001, which is above Mathf.Epsilon.
            return sqrMagnitude > Mathf.Epsilon;
        }

        private void UpdateSound(bool play)
        {
            if (play)
            {
                // Without this check a new instance would start every moving frame instead of one
                // running until the player stops.
                if (!MasterAudio.IsTransformPlayingSoundGroup(_soundData.Name, gameObject.transform))
                    MasterAudio.PlaySound3DAtTransform(_soundData.Name, transform);
            }
            else
            {
                // This runs on every idle frame as well.
                MasterAudio.StopSoundGroupOfTransform(transform, _soundData.Name);
            }
        }
    }
}
