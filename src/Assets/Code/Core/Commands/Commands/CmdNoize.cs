/*
 * Wakes noise listeners near a transform: Execute queries colliders in a sphere around the
 * target's current position and calls Listen on each cached AbstractNoizable whose transform
 * matches a hit. Instances come only from Get, and Undo does nothing.
 */
using Core.Noize;
using UnityEngine;

namespace Core.Commands
{
    public class CmdNoize : Command
    {
        private readonly float _radius;
        private readonly LayerMask _layers;
        /// <summary>
        /// Reused hit buffer, so overlaps beyond 100 colliders are dropped by the non-allocating
        /// query.
        /// </summary>
        private readonly Collider[] _hits = new Collider[100];
        private readonly Transform _targetTransform;

        private CmdNoize(Transform targetTransform, float radius, LayerMask layers)
        {
            _targetTransform = targetTransform;
            _radius = radius;
            _layers = layers;
        }

        public static CmdNoize Get(Transform targetTransform, float radius, LayerMask layers)
        {
            var cmdNoize = new CmdNoize(targetTransform, radius, layers);
            return cmdNoize;
        }

        public override void Execute()
        {
            var target = _targetTransform;

            // Trigger colliders are ignored, so only solid colliders on the given layers count.
            var targetCount = Physics.OverlapSphereNonAlloc(target.position,
                _radius,
                _hits,
                _layers,
                QueryTriggerInteraction.Ignore);

            for (var i = 0; i < targetCount; i++)
            {
                for (var j = 0; j < AbstractNoizable.NoizablesCache.Count; j++)
                {
                    if (AbstractNoizable.NoizablesCache[j].transform != _hits[i].transform) continue;

                    AbstractNoizable.NoizablesCache[j].Listen();
                    // Stops at the first match, so each hit wakes at most one listener.
                    break;
                }
            }
        }

        public override void Undo()
        {
        }
    }
}
