/*
 * Holds the player's equipment as a slot storage indexed by EquipType and forwards the IStorage
 * members to it. Stats come from what is equipped: speed from armor pieces, and attack speed from
 * the weapon, with bare hands as the fallback. Durability wears down on attacks, interactions and
 * armor hits; a piece that reaches zero is cleared and a broken event is pushed. After each
 * storage change, a per-slot snapshot is compared to find whether the weapon, the armor or the
 * fast slot changed. Matching events are pushed before the listeners added through AddListener
 * run.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class EquipmentModule : ModuleBase<EquipmentModuleState>, IStorage
    {
        // The tool in hand when no weapon is equipped (TOOLS page).
        public const string HandsId = "hands";
        public const float BasePlayerSpeed = 20f;
        public const float CheatingSpeedMultiplier = 3f;

        /// <summary>
        /// The last seen KeyOf value of each slot, compared on the next storage change.
        /// </summary>
        private readonly long[] _equippedKeys = new long[SlotsCount];
        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check.
        /// </summary>
        private Action _onChange = () => { };
        /// <summary>
        /// Kept outside State and flipped by SetCheatingMovement.
        /// </summary>
        private bool _cheatingMovement;

        /// <summary>
        /// One slot for each EquipType value from zero through fastslot.
        /// </summary>
        internal const int SlotsCount = (int)EquipType.fastslot + 1;

        public EquipmentModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public EquipmentModuleState GetInfo()
        {
            return State;
        }

        public ToolsGameItem GetWeaponInfo()
        {
            var weapon = State.GetEquip(EquipType.weapon);
            var tool = weapon.IsEmpty() ? null : weapon.Item as ToolsGameItem;
            // An empty weapon slot or a non-tool item falls back to the hands tool; Get throws if
            // that definition is missing.
            return tool ?? Definitions.Get<ToolsGameItem>(HandsId);
        }

        public float GetPlayerSpeedStat()
        {
            var speed = BasePlayerSpeed;
            // Every EquipType from helm through boots counts as armor. Example: base 20 with
            // pieces of -2 and -1 gives 17, or 51 while cheating movement is on.
            for (var type = EquipType.helm; type <= EquipType.boots; type++)
            {
                var armor = State.GetEquip(type).Item as ArmorDef;
                if (armor != null)
                {
                    speed += armor.MoveSpeed;
                }
            }

            return _cheatingMovement ? speed * CheatingSpeedMultiplier : speed;
        }

        public float GetAttackSpeedStat()
        {
            return GetWeaponInfo().Ats;
        }

        public bool IsEquiped(string itemId)
        {
            foreach (var stack in State.Equips.Stacks)
            {
                if (!stack.IsEmpty() && stack.ItemId == itemId)
                {
                    return true;
                }
            }

            return false;
        }

        public float GetMainWeaponDurabilityNormalized()
        {
            var weapon = State.GetEquip(EquipType.weapon);
            var durable = weapon.IsEmpty() ? null : weapon.Item as IDurabityble;
            // No weapon, a non-durable item, or a maximum of zero or less reads as full. Otherwise
            // the ratio is clamped to 0..1, so 30 of 120 gives 0.25.
            if (durable == null || durable.GetDurability() <= 0)
            {
                return 1f;
            }

            return Math.Max(0f, Math.Min(1f, weapon.Durability / durable.GetDurability()));
        }

        [SharedLogicCommand]
        public void ProccedAttack()
        {
            Wear(EquipType.weapon, 1);
        }

        [SharedLogicCommand]
        public void ProceedInteract(int durabilityCost)
        {
            Wear(EquipType.weapon, durabilityCost);
        }

        // Armor takes the blow: its pieces absorb damage by their armor value and wear by one each.
        [SharedLogicCommand]
        internal float ProceedArmorDamage(float damage)
        {
            var armorSum = 0;
            for (var type = EquipType.helm; type <= EquipType.boots; type++)
            {
                var armor = State.GetEquip(type).Item as ArmorDef;
                if (armor == null)
                {
                    continue;
                }

                // A piece's armor is added before it wears, so a piece that breaks on this hit
                // still protects against it. Example: an armor total of 50 and damage of 30 give
                // 30 * 100 / 150 = 20.
                armorSum += armor.Armor;
                Wear(type, 1);
            }

            return damage * 100f / (100f + armorSum);
        }

        // Uses one item of the fast slot: a consumable feeds, waters and heals the player.
        [SharedLogicCommand]
        public void UseFastUsageSlot()
        {
            var stack = State.GetEquip(EquipType.fastslot);
            var consumable = stack.IsEmpty() ? null : stack.Item as Consumables;
            if (consumable == null)
            {
                return;
            }

            var stats = SharedLogic.Get<PlayerStatsModule>();
            stats.AddHunger(consumable.Hunger);
            stats.AddThirst(consumable.Thirst);
            stats.AddHealth(consumable.Health);
            // The effects are applied first, and then one item is removed from the slot.
            RemoveOneAt((int)EquipType.fastslot);
        }

        [SharedLogicCommand]
        public void SetCheatingMovement()
        {
            // Each call flips the flag rather than setting it.
            _cheatingMovement = !_cheatingMovement;
        }

        private void Wear(EquipType type, int cost)
        {
            var stack = State.GetEquip(type);
            // Empty slots, non-positive costs and items without durability are left alone.
            if (stack.IsEmpty() || cost <= 0 || !(stack.Item is IDurabityble))
            {
                return;
            }

            stack.Durability -= cost;
            // A durability drop alone sends no change notification.
            if (stack.Durability > 0)
            {
                return;
            }

            // The id is read before Clear, which zeroes the hash and would make ItemId null.
            var itemId = stack.ItemId;
            ((IGameItemStackInternal)stack).Clear();
            SharedLogic.EventManager.PushEvent(new SomethingBrokenEvent(itemId));
            InvokeChange();
        }

        // Puts the item into the slot its kind belongs to.
        public int Add(string itemId, int count, byte collectedCount = 0, float durabilityMult = 1.0f)
        {
            // Unknown ids throw from Definitions.Get. Returns how many items were placed: 0 when
            // the item has no slot, the count is not positive, the slot holds another item, or the
            // slot is full. Only the item's own slot is used, so any surplus is not stored.
            var item = Definitions.Get<GameItem>(itemId);
            var slot = SlotFor(item);
            if (slot < 0 || count <= 0)
            {
                return 0;
            }

            var stack = State.Equips.Stacks[slot];
            if (!stack.IsEmpty() && stack.ItemId != itemId)
            {
                return 0;
            }

            // The stack size is kept within 1..255. Example: a size of 10, with 7 already in the
            // slot and 5 offered, puts 3.
            var stackSize = Math.Max(1, Math.Min(item.StackSize, byte.MaxValue));
            var put = Math.Min(count, stackSize - (stack.IsEmpty() ? 0 : stack.Count));
            if (put <= 0)
            {
                return 0;
            }

            // A new stack gets the item's full durability times the multiplier, while a merge
            // keeps the existing durability. The collected count never exceeds the new total.
            if (stack.IsEmpty())
            {
                var durable = item as IDurabityble;
                SetAt(slot, itemId, put, (byte)Math.Min(put, collectedCount), durable != null ? durable.GetDurability() * durabilityMult : 0);
            }
            else
            {
                SetAt(slot, itemId, stack.Count + put, (byte)Math.Min(stack.Count + put, stack.CollectedCount + collectedCount), stack.Durability);
            }

            InvokeChange();
            return put;
        }

        // The equipment slot an item belongs in: armor by its type, tools in the weapon slot, food in the fast slot; -1 for none.
        public static int SlotFor(GameItem item)
        {
            // Armor is checked first and goes to the slot its Type names.
            var armor = item as ArmorDef;
            if (armor != null)
            {
                return (int)armor.Type;
            }

            if (item is ToolsGameItem)
            {
                return (int)EquipType.weapon;
            }

            return item is Consumables ? (int)EquipType.fastslot : -1;
        }

        /// <summary>
        /// These IStorage members forward to the slot storage unchanged.
        /// </summary>
        public List<GameItemsStack> GetAllElements()
        {
            return State.Equips.GetAllElements();
        }

        public GameItemsStack GetAt(int index)
        {
            return State.Equips.GetAt(index);
        }

        public void SetAt(int index, string itemId, int count, byte collectedCount, float durability)
        {
            State.Equips.SetAt(index, itemId, count, collectedCount, durability);
        }

        public void RemoveAt(int index, bool silence = false)
        {
            State.Equips.RemoveAt(index, silence);
        }

        public void RemoveOneAt(int index)
        {
            State.Equips.RemoveOneAt(index);
        }

        public void Remove(string itemId, int count)
        {
            State.Equips.Remove(itemId, count);
        }

        public int Count(string itemId)
        {
            return State.Equips.Count(itemId);
        }

        public int GetFreeStacksCount()
        {
            return State.Equips.GetFreeStacksCount();
        }

        public int GetFreeStackIndex()
        {
            return State.Equips.GetFreeStackIndex();
        }

        public int GetMaxCapacity()
        {
            return State.Equips.GetMaxCapacity();
        }

        public void Separate(int index)
        {
            State.Equips.Separate(index);
        }

        public void InvokeChange()
        {
            State.Equips.InvokeChange();
        }

        public void AddListener(Action onChange)
        {
            // Listeners run from OnEquipsChanged after the slot events, not directly from the
            // storage.
            _onChange += onChange;
        }

        public void RemoveListener(Action onChange)
        {
            _onChange -= onChange;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new EquipmentModuleState
            {
                Equips = GameItemStorage.CreateByCapacity(SlotsCount)
            };
        }

        protected override void AfterSetState()
        {
            // Resizing first makes a loaded storage match SlotsCount before the snapshot indexes
            // every slot. The snapshot is taken before subscribing, so the first change is
            // compared against the loaded contents.
            State.Equips.Resize(SlotsCount);
            RememberEquipped();
            State.Equips.AddListener(OnEquipsChanged);
        }

        // Tells the views which slots changed: the weapon, the armor or the fast slot.
        private void OnEquipsChanged()
        {
            // All three comparisons run before RememberEquipped, which would otherwise erase the
            // differences.
            var weaponChanged = Changed(EquipType.weapon, EquipType.weapon);
            var armorChanged = Changed(EquipType.helm, EquipType.boots);
            var fastSlotChanged = Changed(EquipType.fastslot, EquipType.fastslot);
            RememberEquipped();

            if (weaponChanged)
            {
                SharedLogic.EventManager.PushEvent(new WeaponChangeEvent());
            }

            if (armorChanged)
            {
                SharedLogic.EventManager.PushEvent(new ArmorChangeEvent());
            }

            if (fastSlotChanged)
            {
                SharedLogic.EventManager.PushEvent(new FastUsageSlotChangeEvent());
            }

            _onChange();
        }

        private bool Changed(EquipType from, EquipType to)
        {
            // The range is inclusive at both ends.
            for (var type = from; type <= to; type++)
            {
                if (KeyOf(State.GetEquip(type)) != _equippedKeys[(int)type])
                {
                    return true;
                }
            }

            return false;
        }

        private void RememberEquipped()
        {
            for (var i = 0; i < SlotsCount; i++)
            {
                _equippedKeys[i] = KeyOf(State.Equips.Stacks[i]);
            }
        }

        private static long KeyOf(GameItemsStack stack)
        {
            // Packs the hash above the low 8 bits and the count into them, and gives 0 for an
            // empty slot. Example: hash 3 and count 2 give 770. Durability and collected count are
            // not part of the key, so changes to them alone are not reported.
            return stack.IsEmpty() ? 0 : ((long)stack.ItemHash << 8) | stack.Count;
        }
    }
}
