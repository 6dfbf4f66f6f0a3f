namespace Advertise
{
    /// <summary>
    /// What a rewarded video gives (its number is the reward id of an ad button).
    /// </summary>
    public enum RewardType
    {
        NONE,
        ADD_GOLD,
        HEAL_UP,
        SKIP_CRAFT,
        ADD_RESOURCES,
        PLAYER_RESPAWN,
        PET_FOX
    }
}
