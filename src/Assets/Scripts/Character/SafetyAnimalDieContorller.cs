/*
 * Puts a neutral animal into its death state. It stops pathfinding, avoidance, input and sounds,
 * plays the death animation, swaps the minimap icon for a death sprite with locked rotation and
 * turns off colliders. DieWithDestroy does the same, then disables the minimap receiver and
 * destroys the object after the given delay in seconds.
 */
using Core.Audio;
using Core.Character.AI;
using MiniMap;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;


namespace Core.Character
{
    public class SafetyAnimalDieContorller : MonoBehaviour, IDieController
    {

        public void Die()
        {
            var controller = GetComponent<RVOController>();

            if (controller)
            {
                controller.enabled = false;
            }

            // Only RVOController is optional; the other components looked up here must be on the
            // same object.
            GetComponent<AIPath>().enabled = false;

            GetComponent<Animator>().SetTrigger("IsDeath");

            GetComponent<SafetyInput>().enabled = false;

            var mapUnit = gameObject.GetComponent<MiniMapReceiver>();
            mapUnit._mapUnit._sprite = MiniMapReceiver.GetMiniMapSprite("neutral-death");
            mapUnit._mapUnit._isLockRotation = true;
            mapUnit.Reset();

            SetColliders(false);

            GetComponent<IslandObjectSoundController>().enabled = false;
        }

        public void DieWithDestroy(float destroyOfffset)
        {
            Die();

            gameObject.GetComponent<MiniMapReceiver>().enabled = false;

            Destroy(gameObject, destroyOfffset);
        }

        void SetColliders(bool isEnabled)
        {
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
