/*
 * Tracks energy that refills over time, lets players spend and buy it, and limits energy rewards
 * to a count per day-long window. Refill is lazy: no timer runs, and every read of current energy
 * first adds the whole refill intervals that have passed since the stored refill start time.
 * Spending and buying go through that refresh and then restart the refill clock when energy drops
 * from full. Timestamps and TimeToGetEnergy are in milliseconds, and the time queries report
 * seconds.
 */
using MessagePack;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject()]
    public class Energy
    {
        [Key(0)]
        public SafeInt CurrentEnergy;

        [Key(1)]
        public int MaxEnergy;

        /// <summary>
        /// Milliseconds needed to regain one point of energy; the default is 300000.
        /// </summary>
        [Key(2)]
        public long TimeToGetEnergy;

        /// <summary>
        /// Timestamp from which the current refill interval is counted; refresh moves it forward by
        /// whole intervals.
        /// </summary>
        [Key(3)]
        public long StartEnergyRefreshTime;

        [Key(4)]
        public long EnergyRewardTimerStart;

        [Key(5)]
        public int EnergyRewardCount;

    }
    public class EnergyModule : ModuleBase<Energy>
    {

        public const int MAX_ENERGY_REWARD_COUNT = 5;
        public const int ENERGY_REWARD_TIMER_MILLISECONDS = 86400000; //TIMER at 24h

        public EnergyModule(SharedLogicCore sharedLogic) : base(sharedLogic) { }

        /// <summary>
        /// The check uses the value before the change, so dropping from 100 or more restarts refill
        /// timing from now.
        /// </summary>
        void SetCurrentEnergy(int energy)
        {
            if (State.CurrentEnergy.Value >= 100)
            {
                State.StartEnergyRefreshTime = SharedTime.GetTimestamp();
            }
            State.CurrentEnergy.Value = energy;
        }

        /// <summary>
        /// Refreshes first so earned energy is counted, then clamps the sum to between 0 and max; a
        /// negative amount therefore can't take energy below 0.
        /// </summary>
        [SharedLogicCommand]
        internal void BuyEnergy(int energy)
        {
            int previousEnergy = GetCurrentEnergy();
            int newEnergy = previousEnergy + energy;
            State.CurrentEnergy.Value = SomeUtils.Clamp(newEnergy, 0, State.MaxEnergy);

            if (previousEnergy >= State.MaxEnergy && State.CurrentEnergy.Value < State.MaxEnergy)
            {
                State.StartEnergyRefreshTime = SharedTime.GetTimestamp();
            }
        }

        /// <summary>
        /// Spending zero succeeds without a refresh. Otherwise energy is refreshed and stored, and
        /// a shortfall returns false and leaves energy unchanged.
        /// </summary>
        [SharedLogicCommand]
        internal bool SpendEnergy(int energy)
        {
            if (energy == 0)
            {
                return true;
            }

            State.CurrentEnergy.Value = GetCurrentEnergy();
            if (State.CurrentEnergy.Value < energy)
            {
                return false;
            }

            SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.SpendEnergy, "energy", energy);

            SetCurrentEnergy(State.CurrentEnergy.Value - energy);
            return true;
        }

        public int GetCurrentEnergy()
        {
            return RefreshEnergy();
        }

        /// <summary>
        /// With 300000 ms per point, a start of 0, a current time of 700000 and 50 energy, two
        /// intervals fit, so energy becomes 52. The start moves to 600000 and keeps the partial
        /// interval. Full energy returns max without touching the start time.
        /// </summary>
        int RefreshEnergy()
        {
            long startRefreshTime = State.StartEnergyRefreshTime;
            long timeNow = SharedTime.GetTimestamp();
            int currentEnergy = 0;
            if (State.CurrentEnergy.Value >= State.MaxEnergy)
            {
                return State.MaxEnergy;
            }

            while (startRefreshTime + State.TimeToGetEnergy < timeNow && currentEnergy < State.MaxEnergy)
            {
                currentEnergy++;
                startRefreshTime += State.TimeToGetEnergy;
            }

            if (currentEnergy == 0)
            {
                return State.CurrentEnergy.Value;
            }

            int energySum = State.CurrentEnergy.Value + currentEnergy;

            SetCurrentEnergy(State.MaxEnergy <= energySum ? State.MaxEnergy : energySum);

            // Set after SetCurrentEnergy so that the carried start time replaces any reset done
            // there.
            State.StartEnergyRefreshTime = startRefreshTime;
            
            return State.CurrentEnergy.Value;
        }

        /// <summary>
        /// Seconds until full: missing points times the interval, minus the time since the refill
        /// start; for example, 2 missing at 300 s each with 100 s past gives 500.
        /// </summary>
        public double GetTimeToRefreshAllEnergy()
        {
            long energyNeed = (State.TimeToGetEnergy * (State.MaxEnergy - GetCurrentEnergy())) / 1000;

            long timeNow = SharedTime.GetTimestamp();
            long timePast = (timeNow - State.StartEnergyRefreshTime) / 1000;
            return energyNeed - timePast;
        }

        public int GetTimeTillNextEnergy()
        {
            if (State.MaxEnergy == GetCurrentEnergy())
                return 0;
            
            var cooldown = GetTimeToRefreshAllEnergy();
            var energyCooldown = State.TimeToGetEnergy / 1000;

            if (cooldown == 0)
                return 0;

            // Removes whole intervals to leave the remainder of the current one, so 500 with 300 s
            // intervals gives 200; an exact multiple such as 600 reaches 0.
            while (energyCooldown <= cooldown)
            {
                cooldown -= energyCooldown;
            }
    
            return (int) cooldown;
        }

        public int GetMaxEnergy()
        {
            return State.MaxEnergy;
        }

        /// <summary>
        /// Starts full at 100 of 100. The refill and reward start times stay 0, so the first reward
        /// check finds the window expired.
        /// </summary>
        protected override void MakeDefaultStateProtected()
        {
            State = new Energy
            {
                CurrentEnergy = new SafeInt(),
                MaxEnergy = 100,
                TimeToGetEnergy = 300000,
                EnergyRewardCount = 0
            };
            State.CurrentEnergy.Value = 100;
        }

        /// <summary>
        /// Resets the reward count when the window has expired, so calling this before
        /// AddEnergyReward lets that reward open a new window; the limit 5 matches
        /// MAX_ENERGY_REWARD_COUNT.
        /// </summary>
        internal bool CanGetBuyEnergyReward()
        {
            Debug.Log($"CanGetBuyEnergyReward. EnergyRewardCount {State.EnergyRewardCount}. IsTimeToResetEnergyRewardCount {IsTimeToResetEnergyRewardCount()}");
            if (IsTimeToResetEnergyRewardCount())
            {
                ResetEnergyRewardCount();
                return true;
            }
            
            return State.EnergyRewardCount < 5;
        }

        bool IsTimeToResetEnergyRewardCount()
        {
            long getEnergyDRewardTimerStart = State.EnergyRewardTimerStart;
            long timeNow = SharedTime.GetTimestamp();
            
            return getEnergyDRewardTimerStart + ENERGY_REWARD_TIMER_MILLISECONDS < timeNow;
        }
        
        void ResetEnergyRewardCount()
        {
            State.EnergyRewardCount = 0;
        }

        /// <summary>
        /// The first reward in a window stamps the window start; later rewards only raise the
        /// count.
        /// </summary>
        internal void AddEnergyReward(int energy)
        {
            BuyEnergy(energy);
            if (State.EnergyRewardCount == 0)
            {
                State.EnergyRewardTimerStart = SharedTime.GetTimestamp();
            }
            
            State.EnergyRewardCount++;
        }
    }
}
