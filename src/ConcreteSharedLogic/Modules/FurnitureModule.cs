/*
 * Keeps the placed furniture as one array in module state. The SetContainers command replaces the
 * whole array, GetContainers returns the array itself, and GetContainersCount counts entries of
 * one byte type ID. A new state starts with a single entry at a fixed local position.
 */
using System.Linq;
using Core.Building;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;

namespace ConcreteSharedLogic.Modules
{
    public class FurnitureModule : ModuleBase<FurnitureContainers>
    {
        public FurnitureModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public FurnitureContainer[] GetContainers()
        {
            return State.Containers;
        }

        [SharedLogicCommand]
        internal void SetContainers(FurnitureContainer[] containers)
        {
            // A null argument becomes an empty array, so after this command the readers below
            // never meet a null array.
            State.Containers = containers ?? new FurnitureContainer[0];
        }

        public int GetContainersCount(byte id)
        {
            // Matches the byte type ID, not IntID; with two workbench entries the workbench ID
            // gives 2.
            return State.Containers.Count(c => c.ID == id);
        }

        // A new game's raft carries the broken workbench, fabrique 1 of the fabriques' new game, on a foundation of its base.
        protected override void MakeDefaultStateProtected()
        {
            State = new FurnitureContainers { Containers = new[]
            {
                new FurnitureContainer
                {
                    LocalPosition = new SharedVector3 { X = 7f, Y = 0.75f, Z = -11f }, LocalRotation = new SharedVector3(),
                    ID = (byte)FurnIDEnum.workbench, IntID = 1
                }
            } };
        }
    }
}
