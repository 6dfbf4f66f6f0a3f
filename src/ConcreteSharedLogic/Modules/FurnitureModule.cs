using System.Linq;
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
            State.Containers = containers ?? new FurnitureContainer[0];
        }

        public int GetContainersCount(byte id)
        {
            return State.Containers.Count(c => c.ID == id);
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new FurnitureContainers { Containers = new FurnitureContainer[0] };
        }
    }
}
