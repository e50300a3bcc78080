using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using System;


/// <summary>
/// Plays one world song on this object's AudioSource, plus up to maxAmbientSources extra sources
/// for graveyard ambience. The period and comma keys step through the songs.
/// </summary>
public class WorldMusic : MonoBehaviour
{
    [SerializeField] private float fadeDuration = 2f; // Duración del fade-out y fade-in
    [SerializeField] private int maxAmbientSources = 3; // Máximo número de AudioSources simultáneos
    [SerializeField] private AudioClip[] songs;
    [SerializeField] private AudioClip[] ambientSounds; // Sonidos ambientales generales
    [SerializeField] private AudioClip[] graveyardSounds; // Sonidos específicos para el cementerio

    private AudioSource _audioSource;
    private bool inGraveyard = false; // Flag para verificar si estamos en el cementerio
    private bool graveyardActive = false; // Flag para gestionar múltiples sonidos ambientales
    private int _currentSongIndex;

    // Lista para almacenar múltiples AudioSources
    private List<AudioSource> ambientSources = new List<AudioSource>();

    // Acciones para cambiar de canción
    private InputAction nextSongAction;
    private InputAction prevSongAction;
    private void OnEnable() {
        UISettings.OnMusicVolumeUpdated += MusicVolumeUpdated;
        // Awake runs before OnEnable on the same object, so both actions exist here. They only
        // fire while this component is enabled.
        nextSongAction.Enable();
        prevSongAction.Enable();
    }
    private void OnDisable() {
        UISettings.OnMusicVolumeUpdated -= MusicVolumeUpdated;
        nextSongAction.Disable();
        prevSongAction.Disable();
    }


    private void MusicVolumeUpdated(int volume)
    {
        // The settings volume is divided by 10, so a setting of 7 gives 0.7.
        float v = (float)volume/10;
        _audioSource.volume = v;

        foreach (AudioSource ambientSource in ambientSources)
        {
            ambientSource.volume = v;
        }
    }

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();

        // Inicializar AudioSources para sonidos ambientales
        for (int i = 0; i < maxAmbientSources; i++)
        {
            // Loop stays off so each ambient clip ends and frees its source for the next random
            // sound.
            AudioSource ambientSource = gameObject.AddComponent<AudioSource>();
            ambientSource.loop = false;
            ambientSources.Add(ambientSource);
        }
        
        nextSongAction = new InputAction("ToggleMuteAll", type: InputActionType.Button, binding: "<Keyboard>/period");
        nextSongAction.performed += nextSong;

        prevSongAction = new InputAction("ToggleMuteAll", type: InputActionType.Button, binding: "<Keyboard>/comma");
        prevSongAction.performed += prevSong;
    }

    void Start()
    {
        PlaySong();
    }

    

    public void PlaySong()
    {
        if(songs.Length == 0) return;
        
        
        float v = (float)UISettings.Instance.GetMusicVolume()/10;
        _audioSource.volume = v;

        playRandomSong();
    }


    private void nextSong(InputAction.CallbackContext obj)
    {
        PlayNextSong();
    }

    public void PlayNextSong()
    {
        // Wraps forward, so with 3 songs index 2 goes to 0.
        _currentSongIndex++;
        if(_currentSongIndex > songs.Length-1) {
            _currentSongIndex = 0;
        }

        Debug.Log("_currentSongIndex: "+_currentSongIndex);

        playCurrentSong();
    }

    private void prevSong(InputAction.CallbackContext obj)
    {
        PlayPrevSong();
    }

    public void PlayPrevSong()
    {
        // Wraps backward, so index 0 goes to the last song.
        _currentSongIndex--;
        if(_currentSongIndex < 0) {
            _currentSongIndex = songs.Length - 1;
        }

        Debug.Log("_currentSongIndex: "+_currentSongIndex);

        playCurrentSong();
    }

    private void playCurrentSong()
    {
        // Stopping before swapping the clip makes the new song start from the beginning.
        _audioSource.Stop();

        _audioSource.clip = songs[_currentSongIndex];
        _audioSource.Play();
    }

    private void playRandomSong()
    {
        // The int overload excludes the max, so the index is 0 to Length-1.
        _currentSongIndex = UnityEngine.Random.Range(0, songs.Length);
        Debug.Log("_currentSongIndex: "+_currentSongIndex);

        playCurrentSong();
    }

    // Método para detectar entrada al cementerio
    public void EnterGraveyard()
    {
        Debug.Log("Entering Graveyard. Fading out world music.");
        inGraveyard = true;
        graveyardActive = true; // Activar múltiples sonidos ambientales en el cementerio
        StartCoroutine(FadeOutMusicAndPlayGraveyard());
    }

    public void ExitGraveyard()
    {
        Debug.Log("Exiting Graveyard. No new ambient sounds will play.");
        inGraveyard = false;
        graveyardActive = false; // Detener los sonidos ambientales en el cementerio
        // A fade-out still running would stop the song that fades in.
        StopAllCoroutines();
        StartCoroutine(FadeInWorldMusic());
    }

    // Fade-out de la música del mundo y activar sonidos ambientales del cementerio
    IEnumerator FadeOutMusicAndPlayGraveyard()
    {
        // Waits for the full fade before checking. Leaving the graveyard during the fade stops it,
        // so it starts no ambience.
        yield return StartCoroutine(FadeOut(_audioSource, fadeDuration));
        // Solo reproducir sonidos ambientales si seguimos en el cementerio
        if (graveyardActive)
        {
            StartCoroutine(PlayMultipleGraveyardSounds());
        }
    }

    // Fade-in de la música del mundo
    IEnumerator FadeInWorldMusic()
    {
        // Fades in a new random song, not the one that was faded out.
        playRandomSong();

        _audioSource.Play();
        yield return StartCoroutine(FadeIn(_audioSource, fadeDuration));
    }

    // Fade-out genérico
    IEnumerator FadeOut(AudioSource audioSource, float duration)
    {
        // Each frame removes startVolume*dt/duration, so the fade takes about duration seconds.
        // For example, from 1.0 over 2 s at 60 fps it drops about 0.0083 per frame. Volume is
        // restored after Stop so the next Play starts at the old level.
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.deltaTime / duration;
            yield return null;
        }

        audioSource.Stop();
        audioSource.volume = startVolume; // Restablecer volumen después del fade
    }

    // Fade-in genérico
    IEnumerator FadeIn(AudioSource audioSource, float duration)
    {
        audioSource.volume = 0;
        audioSource.Play();
        // The target is read fresh from settings, and any overshoot is snapped back to it after
        // the loop. A target of 0 skips the loop.
        float targetVolume = (float)UISettings.Instance.GetMusicVolume()/10;

        while (audioSource.volume < targetVolume)
        {
            audioSource.volume += targetVolume * Time.deltaTime / duration;
            yield return null;
        }
        audioSource.volume = targetVolume; // Restablecer volumen completo
    }

    // Coroutine para reproducir múltiples sonidos ambientales mientras estés en el cementerio
    IEnumerator PlayMultipleGraveyardSounds()
    {
        // Starts at most one sound per wait. After filling a free source it waits for the clip
        // length plus 2 to 4 s, so the sources fill in turn. graveyardSounds must not be empty, or
        // the indexing throws.
        while (graveyardActive)
        {
            foreach (AudioSource ambientSource in ambientSources)
            {
                if (!ambientSource.isPlaying)
                {
                    // Selecciona un sonido ambiental aleatorio
                    AudioClip randomSound = graveyardSounds[UnityEngine.Random.Range(0, graveyardSounds.Length)];
                    ambientSource.clip = randomSound;
                    ambientSource.volume = _audioSource.volume; // Ajustar volumen según la música principal
                    ambientSource.Play();


                    Debug.Log("Playing ambient sound: " + randomSound.name);

                    // Espera a que el sonido termine antes de permitir uno nuevo
                    float soundDuration = randomSound.length;
                    // ExitGraveyard during this wait is noticed only when the wait ends, and the
                    // clip already playing is not stopped.
                    yield return new WaitForSeconds(soundDuration + UnityEngine.Random.Range(2f, 4f)); // Añade un pequeño retraso aleatorio entre sonidos

                    // Verificar si seguimos en el cementerio antes de continuar reproducción
                    if (!graveyardActive)
                    {
                        Debug.Log("No longer in graveyard, stopping new ambient sounds.");
                        yield break;
                    }
                }
            }

            // Yields one frame when every source is busy, so the loop never spins within a single
            // frame.
            yield return null; // Continuar el loop
        }
    }
}
