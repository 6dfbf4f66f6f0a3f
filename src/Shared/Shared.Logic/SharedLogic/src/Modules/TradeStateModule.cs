/*
 * MessagePack-serializable trade state that maps an outer and an inner integer key to Needed and
 * Added counts.
 */
using System.Collections.Generic;
using MessagePack;

namespace ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class TradeIteInfo
    {
        /// <summary>
        /// Byte fields limit both counts to 0 through 255.
        /// </summary>
        [Key(0)]
        public byte Needed;
        [Key(1)]
        public byte Added;
    }
    
    [MessagePackObject]
    public class TradeStateModule
    {
        [Key(0)]
        public Dictionary<int, Dictionary<int, TradeIteInfo>> Trades;
    }
}
