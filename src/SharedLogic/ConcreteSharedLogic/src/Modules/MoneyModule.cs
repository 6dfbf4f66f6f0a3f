/*
 * Holds the player's money as a SafeLong in the module state; adding and spending are shared logic
 * commands, and only a failed spend pushes an event.
 */
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class MoneyModule : ModuleBase<MoneyModuleState>
    {
        public MoneyModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public long GetMoneyAmount()
        {
            return State.AmountOfMoney.Value;
        }

        [SharedLogicCommand]
        public void AddMoney(uint amount)
        {
            State.AmountOfMoney.Value += amount;
        }

        // Spends only when enough is there; otherwise tells the coins shop how much is missing.
        [SharedLogicCommand]
        public bool SpendMoney(uint amount)
        {
            var current = State.AmountOfMoney.Value;
            if (current < amount)
            {
                // The event carries the shortfall: with 30 held and 50 asked, it reports 20, and
                // the amount stays 30.
                SharedLogic.EventManager.PushEvent(new SpendMoneyFalseEvent((uint)(amount - current)));
                return false;
            }

            State.AmountOfMoney.Value = current - amount;
            return true;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new MoneyModuleState
            {
                AmountOfMoney = new SafeLong()
            };
            // The new SafeLong's value is set to zero explicitly, so a new game starts with no
            // money.
            State.AmountOfMoney.Value = 0;
        }
    }
}
