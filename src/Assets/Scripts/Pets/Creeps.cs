namespace Survival.Minions
{
    /// <summary>
    /// The pets the player can have; each is a bit of the pets saved in the cloud.
    /// </summary>
    public enum Creeps
    {
        PetFox
    }
}
