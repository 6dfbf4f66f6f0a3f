/*
 * Something that plays one sound for a given kind of sound.
 */
namespace Core.Audio
{
    public interface IImpactSound
    {
        void PlaySingle(SoundType soundType);
    }
}
