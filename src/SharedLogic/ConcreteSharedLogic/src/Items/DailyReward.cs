/*
 * Maps one day number to a reward dictionary of string ids to integer amounts.
 */
using System.Collections.Generic;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("DAILYBONUS")]
    public class DailyRewardConfig
    {
        public int Day;

        public Dictionary<string, int> Reward;
    }
}
