/*
 * Colors a building preview by stability every Update. While its stability unit has no parent,
 * only the blue object shows. Otherwise each color unit shows itself when the current stability
 * falls in its range.
 */
namespace Core.Building
{
    using UnityEngine;

    [RequireComponent(typeof(BuildUnit))]
    public class PreBuildColor : MonoBehaviour
    {
        [SerializeField]
        private GameObject _blueUnit;
        [SerializeField]
        private PreBuildColorUnit[] _colorUnits;
        private BuildUnit _buildUnit;

        private void Start()
        {
            _buildUnit = GetComponent<BuildUnit>();
        }

        private void Update()
        {
            // With no parent on the stability unit, all stability bands are hidden.
            if (_buildUnit.GetStabilityUnit().GetParent() == null)
            {
                _blueUnit.SetActive(true);
                for (int i = 0; i < _colorUnits.Length; i++)
                {
                    _colorUnits[i].Hide();
                }
                return;
            }

            _blueUnit.SetActive(false);

            for (int i = 0; i < _colorUnits.Length; i++)
            {
                // Ranges may overlap or leave gaps, so zero, one or several color objects can be
                // active at once.
                _colorUnits[i].ShowIfCan(_buildUnit.GetStability());
            }
        }
    }
}
