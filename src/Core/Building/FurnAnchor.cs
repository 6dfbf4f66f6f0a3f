/*
 * Registers each enabled anchor in a static map from its transform to the component, removes it
 * again on disable, and reports the level of the BuildUnit it is parented to.
 */
using System.Collections.Generic;
using Core.Building;
using UnityEngine;

namespace Core.Building
{
    public class FurnAnchor : MonoBehaviour
    {
        [SerializeField]private FurnAnchorType _type;
        private bool _placingLevelCalculated;
        private int _placingLevel;
        private static Dictionary<Transform, FurnAnchor> _anchors;

        public static Dictionary<Transform, FurnAnchor> Anchors
        {
            get
            {
                if (_anchors == null)
                {
                    _anchors = new Dictionary<Transform, FurnAnchor>();
                }

                return _anchors;
            }
        }

        public virtual void OnEnable()
        {
            Anchors.Add(transform, this);
        }
        
        public int GetLevel()
        {
            // The level is read once and cached, so later level changes of the parent are not
            // seen; with no BuildUnit parent it stays 0.
            if (_placingLevelCalculated) return _placingLevel;
            if(transform.parent != null) 
                if (transform.parent.GetComponent<BuildUnit>()) 
                    _placingLevel = transform.parent.GetComponent<BuildUnit>().GetLevel();
            _placingLevelCalculated = true;
            return _placingLevel;
        }

        public byte GetType()
        {
            return (byte)_type;
        }

        private void OnDisable()
        {
            Anchors.Remove(transform);
        }
    }
}
