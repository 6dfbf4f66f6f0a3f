/*
 * Serializable holder for the name of a sound to play.
 */
namespace Core.Audio
{
    [System.Serializable]
    public class SoundData
    {
        public string Name;
    }
}
