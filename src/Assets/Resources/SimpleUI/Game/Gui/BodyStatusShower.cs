/*
 * Tints the helm, boots, pants, shirt and weapon icons every frame by how worn they are, and shows
 * the icon container only when at least one is yellow or red. GetColor both picks the colour and
 * raises a shared flag, so the flag is reset at the start of Update before any slot is checked.
 */
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;
using UnityEngine.UI;
using SimpleUI.Inventory;
using ConcreteSharedLogic.src.Items;

namespace SimpleUI
{
    public class BodyStatusShower : MonoBehaviour
    {
        [SerializeField] GameObject _imagesContainer;
        [SerializeField] Image _head;
        [SerializeField] Image _boots;
        [SerializeField] Image _pants;
        [SerializeField] Image _body;
        [SerializeField] Image _weapon;

        EquipmentModule _equipmentModule;

        bool _anyYellowoOrRed = false;

        readonly Color _yellowColor = new Color(0.99609375f, 0.66015625f, 0.09375f);
        readonly Color _redColor = new Color(0.87890625f, 0.1953125f, 0.1015625f);

        private void Start()
        {
            _equipmentModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<EquipmentModule>();
        }

        private void Update()
        {
            _anyYellowoOrRed = false;
            var equipmentInfo = _equipmentModule.GetInfo();

            // Empty slots turn white without calling GetColor, so they never make the container
            // visible; filled slots pass current durability divided by maximum, for example 30 of
            // 100 gives 0.3.
            _head.color = equipmentInfo.GetEquip(EquipType.helm).IsEmpty() ? RaftColors.White : GetColor
            (equipmentInfo.GetEquip(EquipType.helm).Durability / (float)(equipmentInfo.GetEquip(EquipType.helm).Item as IDurabityble).GetDurability());

            _boots.color = equipmentInfo.GetEquip(EquipType.boots).IsEmpty() ? RaftColors.White : GetColor
            (equipmentInfo.GetEquip(EquipType.boots).Durability / (float)(equipmentInfo.GetEquip(EquipType.boots).Item as IDurabityble).GetDurability());

            _pants.color = equipmentInfo.GetEquip(EquipType.pants).IsEmpty() ? RaftColors.White : GetColor
            (equipmentInfo.GetEquip(EquipType.pants).Durability / (float)(equipmentInfo.GetEquip(EquipType.pants).Item as IDurabityble).GetDurability());

            _body.color = equipmentInfo.GetEquip(EquipType.shirt).IsEmpty() ? RaftColors.White : GetColor
            (equipmentInfo.GetEquip(EquipType.shirt).Durability / (float)(equipmentInfo.GetEquip(EquipType.shirt).Item as IDurabityble).GetDurability());

            // The weapon has no empty check and always goes through GetColor.
            _weapon.color = GetColor(_equipmentModule.GetMainWeaponDurabilityNormalized());

            _imagesContainer.SetActive(_anyYellowoOrRed);
        }

        /// <summary>
        /// Above 0.5 gives white; 0.25 to 0.5 inclusive gives yellow; below 0.25 gives red. For
        /// example, 0.3 gives yellow and sets the flag, and 0.2 gives red.
        /// </summary>
        Color GetColor(float durability)
        {
            if (durability > 0.5f) return RaftColors.White;
            if (0.5f >= durability && durability >= 0.25f)
            {
                _anyYellowoOrRed = true;
                return _yellowColor;
            }

            _anyYellowoOrRed = true;
            return _redColor;
        }
    }
}
