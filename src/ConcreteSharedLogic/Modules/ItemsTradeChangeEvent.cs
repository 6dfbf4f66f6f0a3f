/*
 * Event carrying one int, a trade id, set once in its constructor.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct ItemsTradeChangeEvent
    {
        public ItemsTradeChangeEvent(int tradeId)
        {
            TradeID = tradeId;
        }

        public int TradeID { get; private set; }
    }
}
