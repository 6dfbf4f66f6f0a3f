/*
 * Row from the TRADER page that gives a RewardID for the levels bounded by the integers MinLevel
 * and MaxLevel.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("TRADER")]
    public class TradeConfig
    {
        public string TradeId;
        public int MinLevel;
        public int MaxLevel;
        public string RewardID;
        public string Description;
    }
}
