/*
 * Hides every object in _weapons at start, then activates one picked uniformly at random; an empty
 * array throws.
 */
using UnityEngine;

namespace Core.Weapons
{
    public class WeaponRandomizer : MonoBehaviour
    {
        [SerializeField] private GameObject[] _weapons;

        private void Start()
        {
            for (var i = 0; i < _weapons.Length; i++)
            {
                _weapons[i].SetActive(false);
            }

            _weapons[Random.Range(0, _weapons.Length)].SetActive(true);
        }
    }
}
