/*
 * Puts a hostile animal into its death state, like the neutral version, but plays a death sound
 * and uses the enemy death sprite. DieWithDestroy also disables the minimap receiver and destroys
 * the object after the given delay in seconds.
 */
using Core.Audio;
using MiniMap;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

namespace Core.Character
{
    public class UnsafetyAnimalDieContorller : MonoBehaviour, IDieController
    {
        IslandObjectSoundController _soundController;

        void Start()
        {
            _soundController = GetComponent<IslandObjectSoundController>();
        }

        public void Die()
        {
            // The death sound plays once, because the first call disables the controller. It is
            // cached in Start, so a Die before Start plays nothing.
            if (_soundController && _soundController.enabled)
            {
                _soundController.PlaySingle(SoundType.Death);
                _soundController.enabled = false;
            }

            var controller = GetComponent<RVOController>();

            if (controller)
            {
                controller.enabled = false;
            }

            GetComponent<Animator>().SetTrigger("IsDeath");

            GetComponent<AIPath>().enabled = false;

            GetComponent<Core.Character.AI.UnSafetyInput>().enabled = false;

            var mapUnit = gameObject.GetComponent<MiniMapReceiver>();
            mapUnit._mapUnit._sprite = MiniMapReceiver.GetMiniMapSprite("enemy-death");
            mapUnit._mapUnit._isLockRotation = true;
            mapUnit.Reset();

            SetColliders(false);
        }

        public void DieWithDestroy(float destroyOfffset)
        {
            Die();

            gameObject.GetComponent<MiniMapReceiver>().enabled = false;

            Destroy(gameObject, destroyOfffset);
        }

        void SetColliders(bool isEnabled)
        {
            // Passing isEnabled as includeInactive means that disabling reaches only colliders on
            // active objects.
            Collider[] colliders = GetComponentsInChildren<Collider>(isEnabled);

            if (colliders == null)
            {
                return;
            }

            foreach (var collider in colliders)
            {
                collider.enabled = isEnabled;
            }
        }
    }
}
