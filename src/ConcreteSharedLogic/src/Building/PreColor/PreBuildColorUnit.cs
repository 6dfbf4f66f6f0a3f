/*
 * One color band: an object shown only while stability lies within its min to max range.
 */
namespace Core.Building
{
    using System;
    using UnityEngine;

    [Serializable]
    public class PreBuildColorUnit
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private GameObject _colorObject;
        [SerializeField]
        private float _minStability;
        [SerializeField]
        private float _maxStability;

        public void Hide()
        {
            _colorObject.SetActive(false);
        }

        public void ShowIfCan(float stability)
        {
            // Both bounds are inclusive. For example, min 0.5 and max 1 shows at 0.5 and at 1; if
            // min exceeds max, the object never shows.
            bool can = stability >= _minStability && stability <= _maxStability;
            _colorObject.SetActive(can);
        }
    }
}
