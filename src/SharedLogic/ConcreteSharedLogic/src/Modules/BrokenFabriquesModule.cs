/*
 * Ties each broken fabrique to an item trade. State maps fabrique to trade in Contracts and trade
 * to fabrique in ReversedContracts, and every add or remove here touches both maps. RepairByTrade
 * turns a trade into a repair, and DropContract cancels the trade.
 */
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class BrokenFabriquesModule : ModuleBase<BrokenFabriquesState>
    {
        public BrokenFabriquesModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal int GetTradeIdByFabrique(int fabriqueId)
        {
            // A live stored trade is reused, so repeated calls for one fabrique don't register
            // more trades.
            var tradeId = FindTrade(fabriqueId);
            if (tradeId != -1)
            {
                return tradeId;
            }

            var info = SharedLogic.Get<FabriquesModule>().GetConcreteFabriqueinfo(fabriqueId);
            // Unknown or not-broken fabriques get -1 and no trade.
            if (info == null || info.StateOfFabrique != FabriqueState.Broken)
            {
                return -1;
            }

            // First throws if no PreBuilds has this factory's ProductID; the DropID of the
            // matching entry sets the trade.
            var preBuild = Definitions.GetAll<PreBuilds>().First(p => p.ProductID == info.FactoryId);
            tradeId = SharedLogic.Get<ItemsTradeModule>().RegisterTrade(preBuild.DropID);
            State.Contracts[fabriqueId] = tradeId;
            State.ReversedContracts[tradeId] = fabriqueId;
            return tradeId;
        }

        internal int FindTrade(int fabriqueId)
        {
            int tradeId;
            // A stored id whose trade ItemsTradeModule no longer has counts as none.
            if (State.Contracts.TryGetValue(fabriqueId, out tradeId) && SharedLogic.Get<ItemsTradeModule>().Exist(tradeId))
            {
                return tradeId;
            }

            return -1;
        }

        internal void RepairByTrade(int tradeId)
        {
            int fabriqueId;
            // An unknown trade id is ignored, so a second call for the same trade does nothing.
            if (!State.ReversedContracts.TryGetValue(tradeId, out fabriqueId))
            {
                return;
            }

            State.ReversedContracts.Remove(tradeId);
            State.Contracts.Remove(fabriqueId);
            SharedLogic.Get<FabriquesModule>().Repair(fabriqueId);
        }

        internal void DropContract(int fabriqueId)
        {
            int tradeId;
            if (!State.Contracts.TryGetValue(fabriqueId, out tradeId))
            {
                return;
            }

            State.Contracts.Remove(fabriqueId);
            State.ReversedContracts.Remove(tradeId);
            // Unlike RepairByTrade, this also unregisters the trade itself.
            SharedLogic.Get<ItemsTradeModule>().UnRegisterTrade(tradeId);
        }

        protected override void MakeDefaultStateProtected()
        {
            // Starts with both maps empty, never null.
            State = new BrokenFabriquesState
            {
                ReversedContracts = new Dictionary<int, int>(),
                Contracts = new Dictionary<int, int>()
            };
        }
    }
}
