namespace Core.Stats
{
    // What armour leaves of a blow's damage.
    public interface IArmorable
    {
        /// <summary>
        /// value is the blow's damage before armour is applied.
        /// </summary>
        float GetDamage(float value);
    }
}
