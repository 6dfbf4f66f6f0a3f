/*
 * Kinds of sound an object plays: Attack, Hited, Extract, Death.
 */
namespace Core.Audio
{
    public enum SoundType
    {
        Attack,
        Hited,
        Extract,
        Death
    }
}
