using SharedLogic.ConcreteSharedLogic.src.Items;

namespace Core.Environments
{
    // A mob sent against the player by the island's aggro rule: its kind is given when it is spawned.
    public class AggroIslandMob : IslandMob
    {
        public void SetMob(MobsDef mobDef)
        {
            SetMobDef(mobDef);
        }
    }
}
