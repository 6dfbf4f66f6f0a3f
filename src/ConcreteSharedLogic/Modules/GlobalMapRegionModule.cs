/*
 * Keeps a list of named regions, each with an active flag, found by a linear search on the name.
 * SetRegion only adds a name not yet known and leaves an existing flag alone, while
 * ActivateDeactivateRegion adds or updates. A name never stored reads as inactive.
 */
using System.Collections.Generic;
using System.Linq;
using SharedLogic.Core;

namespace ConcreteSharedLogic.Modules
{
    public class GlobalMapRegionModule : ModuleBase<GlobalMapRegionModuleObj>
    {
        public enum Areas
        {
            First,
            Second,
            Third,
            Fourth
        }

        public GlobalMapRegionModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal void SetRegion(string name, bool isActive)
        {
            // A repeated name is ignored, so the flag given by the first call stays.
            if (Find(name) == null)
            {
                State.Regions.Add(new Region { Name = name, IsActive = isActive });
            }
        }

        public bool IsRegionActive(string name)
        {
            var region = Find(name);
            return region != null && region.IsActive;
        }

        [SharedLogicCommand]
        internal void ActivateDeactivateRegion(string name, bool isActive)
        {
            var region = Find(name);
            if (region == null)
            {
                State.Regions.Add(new Region { Name = name, IsActive = isActive });
                return;
            }

            region.IsActive = isActive;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new GlobalMapRegionModuleObj { Regions = new List<Region>() };
        }

        private Region Find(string name)
        {
            // Names stay unique only because both commands look the name up before adding.
            return State.Regions.FirstOrDefault(r => r.Name == name);
        }
    }
}
