/*
 * Serializes the amount of money with MessagePack and defines an event struct carrying an unsigned
 * amount of needed money.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class MoneyModuleState
    {
        [Key(0)]
        public SafeLong AmountOfMoney;
    }

    public struct SpendMoneyFalseEvent
    {
        public SpendMoneyFalseEvent(uint neededMoney)
        {
            NeededMoney = neededMoney;
        }

        public uint NeededMoney
        {
            get;
            private set;
        }
    }
}
