/*
 * Each Update shows every color unit whose range contains PrePlacing's current stability. Unlike
 * PreBuildColor, there is no blue fallback state.
 */
namespace Core.Building
{
    using UnityEngine;

    [RequireComponent(typeof(PrePlacing))]
    public class PrePlaceColor : MonoBehaviour
    {
        [SerializeField]
        private PreBuildColorUnit[] _colorUnits;
        private PrePlacing _prePlacing;

        private void Start()
        {
            _prePlacing = GetComponent<PrePlacing>();
        }


        private void Update()
        {
            for (int i = 0; i < _colorUnits.Length; i++)
            {
                _colorUnits[i].ShowIfCan(_prePlacing.GetStability());
            }
        }
    }
}
