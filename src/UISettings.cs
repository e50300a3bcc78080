/*
 * Plain singleton holding sound volume, music volume and a mute flag, read once from PlayerPrefs
 * when the class is first used. Setters and MuteAllSounds broadcast the effective volume through
 * static events. The effective volume is 0 while muted and the stored value otherwise, and the
 * getters apply the same rule.
 */
using UnityEngine;

public class UISettings
{
    private int soundVolume;
    private int musicVolume;
    private bool allSoundsMuted;
    private static readonly UISettings instance;
    public delegate void SoundVolumeUpdate(int volume);
    public static event SoundVolumeUpdate OnSoundVolumeUpdated;
    public delegate void MusicVolumeUpdate(int volume);
    public static event MusicVolumeUpdate OnMusicVolumeUpdated;

    /// <summary>
    /// The static constructor runs once, before the first access to Instance, so there is exactly
    /// one instance.
    /// </summary>
    static UISettings()
    {
        instance = new UISettings();
    }

    private UISettings()
    {
        // Defaults of 6 for sound and 4 for music apply when no saved key exists.
        soundVolume = PlayerPrefs.GetInt("SoundVolume", 6);
        musicVolume = PlayerPrefs.GetInt("MusicVolume", 4);
        allSoundsMuted = PlayerPrefs.GetInt("MuteAllSound", 0) == 1;
    }

    public static UISettings Instance => instance;

    public void SetSoundVolume(int volume)
    {
        soundVolume = volume;
        // While muted, the new volume is stored but listeners receive 0: muted, SetSoundVolume(8)
        // sends 0, and a later MuteAllSounds(false) sends 8.
        OnSoundVolumeUpdated((allSoundsMuted) ? 0 : volume);
    }

    public void SetMusicVolume(int volume)
    {
        musicVolume = volume;
        OnMusicVolumeUpdated((allSoundsMuted) ? 0 : volume);
    }

    public void MuteAllSounds(bool muted)
    {
        allSoundsMuted = muted;
        Debug.Log("All sounds " + (muted ? "muted" : "unmuted"));
        if (allSoundsMuted)
        {
            OnSoundVolumeUpdated(0);
            OnMusicVolumeUpdated(0);
        }
        else
        {
            OnSoundVolumeUpdated(soundVolume);
            OnMusicVolumeUpdated(musicVolume);
        }
    }

    public int GetMusicVolume()
    {
        return allSoundsMuted ? 0 : musicVolume;
    }

    public int GetSoundVolume()
    {
        return allSoundsMuted ? 0 : soundVolume;
    }
}
