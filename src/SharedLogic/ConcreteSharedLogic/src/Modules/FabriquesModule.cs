/*
 * Keeps a table of fabriques by integer id, each with a factory id and a Normal or Broken state.
 * It pushes a FabriqueStateChangeEvent whenever a fabrique is added, removed or actually repaired.
 * Emptiness and unregistering go through the fabrique's trade in BrokenFabriquesModule, and
 * emptiness also reads that trade's items from ItemsTradeModule.
 */
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class FabriquesModule : ModuleBase<FabriquesState>
    {
        public FabriquesModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public ConcreteFabriqueState GetConcreteFabriqueinfo(int id)
        {
            ConcreteFabriqueState info;
            // Gives null for an unknown id instead of throwing.
            return State.Fabriques.TryGetValue(id, out info) ? info : null;
        }

        [SharedLogicCommand]
        internal int RegisterNew(string factoryId, FabriqueState state)
        {
            // Takes the lowest unused id from 1 up, so freed ids are reused: with ids 1, 2 and 4
            // taken, the loop stops at 3.
            var id = 1;
            while (State.Fabriques.ContainsKey(id))
            {
                id++;
            }

            State.Fabriques.Add(id, new ConcreteFabriqueState { StateOfFabrique = state, FactoryId = factoryId });
            SharedLogic.EventManager.PushEvent(new FabriqueStateChangeEvent());
            return id;
        }

        public bool IsFabriqueEmpty(int id)
        {
            var tradeId = SharedLogic.Get<BrokenFabriquesModule>().FindTrade(id);
            // A fabrique with no trade counts as empty; otherwise it is empty only while no item
            // of its trade has anything added.
            return tradeId == -1 || SharedLogic.Get<ItemsTradeModule>().GetInfo(tradeId).Values.All(i => i.Added == 0);
        }

        [SharedLogicCommand]
        internal void UnRegisterFabrique(int id)
        {
            // An unknown id returns at once, with no contract dropped and no event pushed.
            if (!State.Fabriques.Remove(id))
            {
                return;
            }

            SharedLogic.Get<BrokenFabriquesModule>().DropContract(id);
            SharedLogic.EventManager.PushEvent(new FabriqueStateChangeEvent());
        }

        internal void Repair(int id)
        {
            ConcreteFabriqueState info;
            if (!State.Fabriques.TryGetValue(id, out info) || info.StateOfFabrique == FabriqueState.Normal)
            {
                return;
            }

            info.StateOfFabrique = FabriqueState.Normal;
            SharedLogic.EventManager.PushEvent(new FabriqueStateChangeEvent());
        }

        protected override void MakeDefaultStateProtected()
        {
            // The broken workbench on a new game's raft (its prebuild's trade repairs it).
            State = new FabriquesState { Fabriques = new Dictionary<int, ConcreteFabriqueState>
            {
                { 1, new ConcreteFabriqueState { StateOfFabrique = FabriqueState.Broken, FactoryId = "workbench" } }
            } };
        }
    }
}
