using UnityEngine;

/// <summary>
/// The older game's sound effects, played once on its audio source (placing an item...).
/// </summary>
public class SoundSystem : MonoBehaviour
{
    public static SoundSystem instance;

    public AudioClip placeSound;

    [SerializeField] private AudioSource source;

    private void Awake()
    {
        instance = this;
    }

    public void PlayOneshot(AudioClip clip)
    {
        source.PlayOneShot(clip);
    }
}
