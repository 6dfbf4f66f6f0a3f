/*
 * After a one-second delay, picks a random weapon name from _weapons and passes it to the
 * WeaponChanger on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Weapons;
using UnityEngine;

public class EnemyWeapon : MonoBehaviour
{
    [SerializeField] private string[] _weapons;
    private WeaponChanger _changer;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        _changer = GetComponent<WeaponChanger>();
        // Random.Range with int arguments excludes the upper bound, so the index stays within the
        // array.
        _changer.SetNewWeapon(_weapons[Random.Range(0, _weapons.Length)]);
    }
}
