/*
 * Equips tools on a character's hand bones, optionally through an animator-driven swap.
 * SetNewWeapon records the requested weapon and loads its prefab. If the animator has the matching
 * IsRightChange or IsLeftChange parameter, it sets that flag without swapping, and the swap
 * happens when ChangeWeapon is called; otherwise it swaps at once. ChangeWeapon clears both flags,
 * destroys any tool on that hand and instantiates the new prefab under the hand bone. For the
 * player, Awake fetches EquipmentModule, and OnEnable subscribes to weapon change events and
 * equips the current weapon.
 */
using System;
using Core.Character;
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using ConcreteSharedLogic.src.Items;
using UnityEngine;

namespace Core.Weapons
{
    public class WeaponChanger : MonoBehaviour
    {
        private string _weaponName;
        /// <summary>
        /// When set, ChangeWeapon uses this item in preference to _weaponName.
        /// </summary>
        private ToolsGameItem _item;
        
        private Animator _anim;
        
        private EquipmentModule _equipmentModule;
        
        private bool _isPlayer;
        
        private void OnEnable()
        {
            // _isPlayer is set in Awake, which Unity runs before the first OnEnable, so mobs never
            // subscribe.
            if (!_isPlayer)
            {
                return;
            }
            
            UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<WeaponChangeEvent>(WeaponChangeHandler);
            // Equips on every enable, not only when a change event arrives.
            EquipWeapon();
        }

        private void OnDisable()
        {
            if (!_isPlayer)
            {
                return;
            }
            
            UnitySharedLogic.Instance.SharedLogic.EventManager.UnSubscribeTo<WeaponChangeEvent>(WeaponChangeHandler);
        }

        private void WeaponChangeHandler(WeaponChangeEvent eventData)
        {
            EquipWeapon();
        }

        private void EquipWeapon()
        {
            // Logs and equips whatever EquipmentModule reports at this moment.
            Debug.Log($"Equiping weapon {_equipmentModule.GetWeaponInfo().Id}");
            SetNewWeapon(_equipmentModule.GetWeaponInfo());
        }

        private void Awake()
        {
            _anim = GetComponent<Animator>();
            // Only player characters fetch the module; EquipWeapon and the event handler depend on
            // it.
            _isPlayer = IsPlayerChecker.IsPlayerComponent(this);
            
            if (_isPlayer)
            {
                _equipmentModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
            }
        }

        public void SetNewWeapon(ToolsGameItem item)
        {
            _item = item;
            _weaponName = item.Id;
            
            // The prefab is loaded here only to read its main hand; AddWeapon loads it again when
            // the swap happens.
            var weaponObj = item.LoadPrefab();

            if (weaponObj == null)
            {
                throw new ArgumentNullException("weaponObj " + _weaponName);
            }
            
            var weapon = weaponObj.GetComponent<AbstractTool>();
            
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            // Hands other than right and left match no case, so they get neither a flag nor a
            // swap.
            switch (weapon.GetMainHand())
            {
                case HumanBodyBones.RightHand:
                    if (_anim.ContainsParam(AnimatorHashes.IsRightChange))
                    {
                        _anim.SetBool("IsRightChange", true);
                    }
                    else
                    {
                        ChangeWeapon();
                    }
                    break;
                case HumanBodyBones.LeftHand:
                    if (_anim.ContainsParam(AnimatorHashes.IsLeftChange))
                    {
                        _anim.SetBool("IsLeftChange", true);
                    }
                    else
                    {
                        ChangeWeapon();
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Name-based variant that loads from Resources/Tools. It leaves _item as it is, and
        /// ChangeWeapon uses _item whenever one is set.
        /// </summary>
        public void SetNewWeapon(string weaponName)
        {
            _weaponName = weaponName;
            
            var weaponObj = GetObj(weaponName);
            
            if (weaponObj == null)
            {
                throw new ArgumentNullException("weaponObj");
            }
            
            var weapon = weaponObj.GetComponent<AbstractTool>();
            
            if (weapon == null)
            {
                throw new ArgumentNullException("weapon");
            }

            switch (weapon.GetMainHand())
            {
                case HumanBodyBones.RightHand:
                    if (_anim.ContainsParam(AnimatorHashes.IsRightChange))
                    {
                        _anim.SetBool("IsRightChange", true);
                    }
                    else
                    {
                        ChangeWeapon();
                    }
                    break;
                case HumanBodyBones.LeftHand:
                    if (_anim.ContainsParam(AnimatorHashes.IsLeftChange))
                    {
                        _anim.SetBool("IsLeftChange", true);
                    }
                    else
                    {
                        ChangeWeapon();
                    }
                    break;
            }
        }

        private GameObject GetObj(string weaponName)
        {
            // The path is relative to a Resources folder, so "Axe" loads Resources/Tools/Axe.
            var go = Resources.Load<GameObject>("Tools/" + weaponName);
            return go;
        }
        
        /// <summary>
        /// Clears both flags first, ending any pending change state whichever hand it was for.
        /// </summary>
        public void ChangeWeapon()
        {
            if (_anim.ContainsParam(AnimatorHashes.IsRightChange))
            {
                _anim.SetBool("IsRightChange", false);
            }
            
            if (_anim.ContainsParam(AnimatorHashes.IsLeftChange))
            {
                _anim.SetBool("IsLeftChange", false);
            }
            
            if (_item != null)
            {
                AddWeapon(_item);
            }
            else
            {
                AddWeapon(_weaponName);
            }
        }

        private void AddWeapon(string weaponName)
        {
            // A failed load or a prefab without an AbstractTool returns silently here, whereas
            // SetNewWeapon throws.
            var weaponObj = GetObj(weaponName);

            if (weaponObj == null)
            {
                return;
            }
            
            var weapon = weaponObj.GetComponent<AbstractTool>();
            
            if (weapon == null)
            {
                return;
            }
        
            // The old tool on that hand is removed before the new one is created, so the search in
            // RemoveWeapon does not find the new instance.
            RemoveWeapon(weapon.GetMainHand());

            var targetBone = _anim.GetBoneTransform(weapon.GetMainHand());
            
            // The instance becomes a child of the hand bone, and AbstractTool's OnEnable then
            // wires it to this owner.
            Instantiate(weaponObj, targetBone);
        }

        private void AddWeapon(ToolsGameItem item)
        {
            var weaponObj = item.LoadPrefab();
            var weapon = weaponObj.GetComponent<AbstractTool>();
            
            if (weapon == null)
            {
                return;
            }

            RemoveWeapon(weapon.GetMainHand());

            var targetBone = _anim.GetBoneTransform(weapon.GetMainHand());
            
            Instantiate(weaponObj, targetBone);
        }
        
        private void RemoveWeapon(HumanBodyBones hand)
        {
            var tools = GetComponentsInChildren<AbstractTool>();
            
            for (int i = 0; i < tools.Length; i++)
            {
                if (tools[i].GetMainHand() == hand)
                {
                    // Deactivating first runs the tool's OnDisable immediately, unsubscribing it
                    // before Destroy takes effect at the end of the frame.
                    tools[i].gameObject.SetActive(false);
                    Destroy(tools[i].gameObject);
                }
            }
        }
    }
}
