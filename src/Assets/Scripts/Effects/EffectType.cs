/*
 * Kinds of impact effect, named by what was hit.
 */
namespace Effects
{
    public enum EffectType
    {
        AnimalHit,
        StoneHit,
        TreeHit
    }
}
