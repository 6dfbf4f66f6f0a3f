/*
 * Tracks a monthly calendar of daily rewards. The state keeps the highest reward day claimed and
 * when that claim happened. From these two values the module works out whether a day is claimed,
 * how long until it opens and whether it can be claimed now. GetReward runs the CanGetReward
 * check, mails the configured items and then records the new day and time.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using JM.LinqFaster;
using MessagePack;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;
using System;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class DailyRewardsState
    {

        /// <summary>
        /// Highest reward day claimed in the month of LastTimeRewardGetted; days 1 up to this value
        /// count as claimed.
        /// </summary>
        [Key(0)]
        public byte LastRewardDayGetted;
        [Key(1)]
        public long LastTimeRewardGetted;
    }

    public class DailyRewardsModule : ModuleBase<DailyRewardsState>
    {
        public DailyRewardsModule(SharedLogicCore sharedLogic) : base(sharedLogic) { }


        /// <summary>
        /// Returns 0 once the calendar date differs from the date of the last claim. Otherwise it
        /// returns the milliseconds until the next midnight: a claim earlier today with the time
        /// now 18:00 gives 21,600,000 ms.
        /// </summary>
        public long TimeToNextReward()
        {
            var lastGettedTime = SharedTime.DateTimeFromMs(State.LastTimeRewardGetted);
            var currTime = SharedTime.DateTimeFromMs(SharedTime.GetTimestamp());
            var dayAfterLasGetted = new DateTime(currTime.Year, currTime.Month, currTime.Day, 0, 0, 0);

            if (currTime.Date != lastGettedTime.Date)
            {
                return 0;   //No need to wait                
            }

            dayAfterLasGetted = dayAfterLasGetted.AddDays(1);
            return (long)(dayAfterLasGetted - currTime).TotalMilliseconds;
        }

        public long TimeToGetReward(byte rewardDay)
        {
            if (IsRewardGetted(rewardDay))
            {
                return 0;
            }

            var lastDayGetted = State.LastRewardDayGetted;
            var lastGettedTime = SharedTime.DateTimeFromMs(State.LastTimeRewardGetted);

            var currTime = SharedTime.DateTimeFromMs(SharedTime.GetTimestamp());

            //cur month and state.lasttimerewardgetted.month are differents
            if (lastGettedTime.Month != currTime.Month)
            {
                lastDayGetted = 0;   //pretend lastTimeRewardGetted = 0;
            }

            // Each day between the last claim and rewardDay adds one full day of waiting. With day
            // 3 claimed today and rewardDay 5, dayDiff is 2, so the result is the time to midnight
            // plus 86,400,000 ms.
            var dayDiff = rewardDay - lastDayGetted;

            if (dayDiff == 1)
            {
                return TimeToNextReward();
            }

            return TimeToNextReward() + (long)TimeSpan.FromDays(1).TotalMilliseconds * (dayDiff - 1);
        }

        public bool IsRewardGetted(byte rewardDay)
        {
            var currTime = SharedTime.DateTimeFromMs(SharedTime.GetTimestamp());
            var lastGettedTime = SharedTime.DateTimeFromMs(State.LastTimeRewardGetted);

            // A claim in another month number means nothing is claimed yet, so the calendar starts
            // again from day 1.
            if (currTime.Month != lastGettedTime.Month)
            {
                return false;
            }

            return !(rewardDay <= 0) && !(rewardDay > State.LastRewardDayGetted);
        }


        /// <summary>
        /// All of these must hold: the day is not claimed, the wait is at most one second, the day
        /// exists in this month and has been reached, and the last claim is in this month unless
        /// this is day 1. On the 10th, with day 4 claimed yesterday, day 5 passes every test.
        /// </summary>
        public bool CanGetReward(byte rewardDay)
        {
            var currTime = SharedTime.DateTimeFromMs(SharedTime.GetTimestamp());
            var lastTimeRewardGetted = SharedTime.DateTimeFromMs(State.LastTimeRewardGetted);
            return
                    (!IsRewardGetted(rewardDay) &&
                    (TimeToGetReward(rewardDay) <= TimeSpan.FromSeconds(1).TotalMilliseconds) &&
                     rewardDay <= DateTime.DaysInMonth(currTime.Year, currTime.Month) &&
                     (currTime.Day >= rewardDay) &&
                     ((currTime.Month == lastTimeRewardGetted.Month) || (rewardDay == 1)));
        }

        internal bool GetReward(byte rewardDay)
        {
            if (!CanGetReward(rewardDay))
            {
                return false;
            }


            var reward_to_get = Definitions.GetAll<DailyRewardConfig>().FirstF(c => c.Day == rewardDay).Reward;
            foreach (var r in reward_to_get)
            {
                SharedLogic.Get<MailStorageModule>().AddItem(r.Key, r.Value, "DailyReward", false);
            }

            Anal.AnalManager.DayilyRewardGet(rewardDay, reward_to_get, SharedLogic.Get<ExperienceModule>().GetLvl());

            // Recording the day and time makes IsRewardGetted report this day as claimed and
            // starts the wait for the next day.
            State.LastRewardDayGetted = rewardDay;
            State.LastTimeRewardGetted = SharedTime.GetTimestamp();

            return true;
        }
    }
}
