/*
 * Stores equipped items as a serialized item storage whose stacks are read by equipment type, and
 * declares plain event types for equipment changes and broken items.
 */
using MessagePack;
using ConcreteSharedLogic.src.Items;
using GALMEZA;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.SharedLogic.src.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
   [MessagePackObject()]
   public class EquipmentModuleState
   {
      [Key(0)]
      public GameItemStorage Equips;

      /// <summary>
      /// The enum value is used as the stack index, so every EquipType value must have a matching
      /// stack position in the storage.
      /// </summary>
      public GameItemsStack GetEquip(EquipType type)
      {
         return Equips.Stacks[(int)type];
      }
   }

   public class WeaponChangeEvent
   {
   }

   public class ArmorChangeEvent
   {
   }
   
   public class BugChangeEvent
   {
   }
   
    public class FastUsageSlotChangeEvent
    {
    }
    
    public struct SomethingBrokenEvent
    {
        public SomethingBrokenEvent(string id)
        {
            ID = id;
        }
        
        public string ID { get; private set; }
    }
}
