/*
 * Each frame picks the nearest interaction of the current type within reach and keeps it as the
 * single selected target. Update scans the shared table for that type and passes the winner, or
 * null, to Select. Select deselects the old target and raises the lost event before selecting the
 * new one and raising the catch event. Changing the type or disabling the component drops the
 * selection the same way.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Interactions
{
    public class InteractionDetector : MonoBehaviour
    {
        [Serializable]
        public class InteractionEvent : UnityEvent<IInteractiveObject>
        {
        }

        [SerializeField] private float _interactionDistance = 3f;

        public InteractionEvent OnInterectionCatch = new InteractionEvent();
        public InteractionEvent OnInterectionLost = new InteractionEvent();

        private InteractionType _interactionType = InteractionType.Default;
        private AbstractInteraction _current;

        public void SetInteractionType(InteractionType interactionType)
        {
            if (_interactionType == interactionType)
            {
                return;
            }

            _interactionType = interactionType;
            Select(null);
        }

        private void Update()
        {
            AbstractInteraction nearest = null;
            // Only candidates no farther than the reach count: with reach 3, targets at 3.0 and
            // 1.2 both qualify and 1.2 wins, and on a tie the later entry wins through <=.
            float minDistance = _interactionDistance;

            foreach (var pair in AbstractInteraction.Interactions[(int) _interactionType])
            {
                if (pair.Key == null || !pair.Value.CanInteract(_interactionType))
                {
                    continue;
                }

                float distance = Vector3.Distance(transform.position, pair.Key.position);
                if (distance <= minDistance)
                {
                    minDistance = distance;
                    nearest = pair.Value;
                }
            }

            Select(nearest);
        }

        private void OnDisable()
        {
            Select(null);
        }

        private void Select(AbstractInteraction interaction)
        {
            if (_current == interaction)
            {
                return;
            }

            if (_current != null)
            {
                var lost = _current;
                _current = null;
                lost.SetSelected(false);
                OnInterectionLost.Invoke(lost);
            }

            _current = interaction;

            if (_current != null)
            {
                _current.SetSelected(true);
                OnInterectionCatch.Invoke(_current);
            }
        }
    }
}
