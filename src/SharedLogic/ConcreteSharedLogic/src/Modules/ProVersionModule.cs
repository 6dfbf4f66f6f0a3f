using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class ProVersionModule : ModuleBase<ProVersionState>
    {
        // The gift of the paid version, given once.
        public const uint StartGiftMoney = 100;
        public const byte StartGiftMarks = 3;

        public ProVersionModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        // Gives the start gift the first time; true when it was given now.
        [SharedLogicCommand]
        public bool GetStartGift()
        {
            if (State.StartGiftSended)
            {
                return false;
            }

            SharedLogic.Get<MoneyModule>().AddMoney(StartGiftMoney);
            SharedLogic.Get<BlackMarkModule>().AddMark(StartGiftMarks);
            State.StartGiftSended = true;
            return true;
        }
    }
}
