/*
 * Plays one-off game sounds through a single persistent instance, reached through Instance, on the
 * first AudioSource of its GameObject. That source's volume follows the integer sound setting
 * divided by 10. The setting is read once in Start and then updated through
 * UISettings.OnSoundVolumeUpdated while the component is enabled. Every Play method writes the
 * clip and _selectedSoundLength into shared fields that its coroutine reads when it resumes, so a
 * later call changes what an earlier, still running coroutine plays and waits for. PlayLevelUp
 * also lowers the music volume for the length of its clip.
 */
using System.Collections;
using UnityEngine;

public class AdHocSoundPlayer : MonoBehaviour
{
    private AudioSource _audioSource;
    private AudioSource _secondAudioSource;

    public static AdHocSoundPlayer Instance { get; private set; }

    [SerializeField] private AudioClip levelUpSound;
    [SerializeField] private AudioClip eatingSound;
    [SerializeField] private AudioClip drinkingSound;
    private float _selectedSoundLength;
    
    private AdHocSoundPlayer()
    {
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Needs at least two AudioSource components on this GameObject; with fewer, indexing
            // throws.
            AudioSource[] sources = GetComponents<AudioSource>();
            _audioSource = sources[0];
            _secondAudioSource = sources[1];
        }
        else
        {
            // A later copy destroys its whole GameObject, so only the first instance handles
            // sounds.
            Destroy(gameObject);
        }
    }

    void OnEnable()
    {
        UISettings.OnSoundVolumeUpdated += SoundVolumeUpdated;
    }

    void OnDisable()
    {
        UISettings.OnSoundVolumeUpdated -= SoundVolumeUpdated;
    }

    private void SoundVolumeUpdated(int volume)
    {
        // A setting of 7 gives a volume of 0.7.
        float newVolume = (float)volume / 10;
        _audioSource.volume = newVolume;
    }

    void Start()
    {
        float currentVolume = (float)UISettings.Instance.GetSoundVolume() / 10;
        _audioSource.volume = currentVolume;
    }

    /// <summary>
    /// Lowers music to a third (for example 9 to 3) and restores it once the sound has played.
    /// </summary>
    public void PlayLevelUp()
    {
        Debug.Log("PlayLevelUp");
        int musicLevel = UISettings.Instance.GetMusicVolume();
        // Dividing as decimal keeps the fraction for Round, so 8 becomes 3 where integer division
        // would give 2.
        int newMusicLevel = (int)System.Math.Round((decimal)musicLevel / 3);
        Debug.Log("Setting music vol from " + musicLevel + " to " + newMusicLevel);
        UISettings.Instance.SetMusicVolume(newMusicLevel);
        _audioSource.clip = levelUpSound;
        _selectedSoundLength = levelUpSound.length;
        // The level from before lowering is passed on so the coroutine can put it back.
        StartCoroutine(PlaySelectedSoundOnce(musicLevel));
    }

    public void PlayEatingSound()
    {
        _audioSource.clip = eatingSound;
        _selectedSoundLength = eatingSound.length;
        StartCoroutine(PlaySelectedSoundXTimes(3));
    }


    public void PlayDrinkingSound()
    {
        _audioSource.clip = drinkingSound;
        _selectedSoundLength = drinkingSound.length;
        StartCoroutine(PlaySelectedSoundXTimes(3));
    }

    private IEnumerator PlaySelectedSoundOnce(int musicLevel)
    {
        _audioSource.Play();
        // Waits the selected clip's length before restoring the music level.
        yield return new WaitForSeconds(_selectedSoundLength);
        UISettings.Instance.SetMusicVolume(musicLevel);
        Debug.Log("Setting music vol back to " + musicLevel);
    }

    private IEnumerator PlaySelectedSoundXTimes(int x, float delayBetweenRepeats = 0f)
    {
        // Each round waits the delay before playing, so the delay also comes before the first
        // play: 3 rounds with no delay and a 2 s clip take 6 s. An x of 0 or less plays nothing.
        for (int i = 0; i < x; i++)
        {
            yield return new WaitForSeconds(delayBetweenRepeats);
            _audioSource.Play();
            // Play restarts the source, so waiting out the clip keeps one repeat from cutting off
            // the one before.
            yield return new WaitForSeconds(_selectedSoundLength);
        }
    }
    
    
      public void PlaySound(AudioClip clip, int repeats = 1, float delayBetweenRepeats = 0f)
    {
        if (clip == null) return;

        _audioSource.clip = clip;
        _selectedSoundLength = clip.length;
        StartCoroutine(PlaySelectedSoundXTimes(repeats, delayBetweenRepeats));
    }

    public void PlayFragment(AudioClip clip, float startTime = 0f, float playDuration = 0f)
    {
        if (clip == null) return;

        _audioSource.clip = clip;
        _selectedSoundLength = clip.length;
        // No duration plays the clip to its end.
        PlayClipPart(startTime, playDuration > 0f ? playDuration : clip.length - startTime);
    }

    
    private void PlayClipPart(float startTime, float playDuration)
    {
        // The offset is set before Play so that playback starts there.
        _audioSource.time = startTime;
        _audioSource.Play();

        // Stop acts on whatever the source is playing when the wait ends.
        StartCoroutine(StopAfterDuration(playDuration));
    }

    private IEnumerator StopAfterDuration(float duration)
    {
        yield return new WaitForSeconds(duration);
        _audioSource.Stop();
    }
}
