/*
 * Loads the saved sound, music, mute and camera-zoom settings from PlayerPrefs into the options
 * controls, then writes each control's changes back and pushes them to UISettings or the
 * Cinemachine camera. Awake seeds any missing keys and creates a U-key action that flips the mute
 * checkbox. Start fills each control before attaching its listener, so loading values does not
 * save them again. The close, tutorial-reset and previous/next song buttons are also wired in
 * Start.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class OptionsController : MonoBehaviour
{
    // UI
    [SerializeField]
    private UIMenu _UIMenu;
    [SerializeField]
    private Slider soundVolumeSlider;
    [SerializeField]
    private Slider musicVolumeSlider;
    [SerializeField]
    private Button resetTutorialButton;
    [SerializeField]
    private Toggle muteAllSoundCheckbox; 
    [SerializeField]
    private Slider cameraZoomSlider;
    [SerializeField]
    private CinemachineVirtualCamera cinemachineCamera;
    [SerializeField]
    private Button prevSongButton;
    [SerializeField]
    private Button nextSongButton;

    /// <summary>
    /// Created in Awake, enabled only while this component is enabled, and disposed in OnDestroy.
    /// </summary>
    private InputAction toggleMuteAllAction;
    private WorldMusic worldMusic;

    void Awake()
    {
        setDefaultGameOptions();
        toggleMuteAllAction = new InputAction("ToggleMuteAll", InputActionType.Button, "<Keyboard>/u");
        toggleMuteAllAction.performed += ToggleMuteAll;
    }

    /// <summary>
    /// Only missing keys are written, so values the player already chose are kept. The second call
    /// from Start changes nothing once the keys exist.
    /// </summary>
    private void setDefaultGameOptions() {
        if (!PlayerPrefs.HasKey("SoundVolume")) 
        {
            PlayerPrefs.SetInt("SoundVolume", 8);
        }
        if (!PlayerPrefs.HasKey("MusicVolume")) 
        {
            PlayerPrefs.SetInt("MusicVolume", 6);
        }
        if (!PlayerPrefs.HasKey("MuteAllSound")) 
        {
            PlayerPrefs.SetInt("MuteAllSound", 0);
        }
        if (!PlayerPrefs.HasKey("CameraZoom")) 
        {
            PlayerPrefs.SetFloat("CameraZoom", 7.5f);
        }
    }

    private void OnEnable()
    {
        toggleMuteAllAction.Enable();
    }

    private void OnDisable()
    {
        toggleMuteAllAction.Disable();
    }

    private void OnDestroy()
    {
        toggleMuteAllAction.performed -= ToggleMuteAll;
        toggleMuteAllAction.Dispose();
    }

    private void ToggleMuteAll(InputAction.CallbackContext obj)
    {
        // Flipping isOn fires the checkbox's onValueChanged, so the U key goes through
        // muteAllSoundCheckboxChange and is saved just like a click.
        muteAllSoundCheckbox.isOn = !muteAllSoundCheckbox.isOn;
    }

    void Start()
    {
        setDefaultGameOptions();
        manageSoundVolumeSlider();
        manageMusicVolumeSlider();
        manageMuteAllSoundCheckbox();
        manageCameraZoomSlider();
        resetTutorialButton.onClick.AddListener(OnResetTutorialButtonClicked);
        prevSongButton.onClick.AddListener(OnPrevSongButtonClicked);
        nextSongButton.onClick.AddListener(OnNextSongButtonClicked);

        // The close button must sit at this child path under this object, or Find returns null and
        // the next line fails.
        Transform closeButtonTransform = transform.Find("Top Bar/CloseButton");
        Button closeButton = closeButtonTransform.gameObject.GetComponent<Button>();
        closeButton.onClick.AddListener(menuButtonClicked);

        // Prev and next song depend on an object tagged WorldMusic, with a WorldMusic component,
        // existing when Start runs.
        worldMusic = GameObject.FindWithTag("WorldMusic").GetComponent<WorldMusic>();
    }

    private void OnResetTutorialButtonClicked()
    {
        TutorialManager.Instance.ResetTutorialProgress();
    }

    private void OnPrevSongButtonClicked()
    {
        worldMusic.PlayPrevSong();
    }
    private void OnNextSongButtonClicked()
    {
        worldMusic.PlayNextSong();
    }

    void menuButtonClicked()
    {
        _UIMenu.menuButtonClicked();
    }

    private void manageSoundVolumeSlider() {
        int savedValue = PlayerPrefs.GetInt("SoundVolume", 0);
        soundVolumeSlider.value = savedValue;
        soundVolumeSlider.onValueChanged.AddListener((float value) => { soundVolumeSliderChange(); });
    }

    public void soundVolumeSliderChange() {
        // The cast truncates toward zero, so a slider value of 7.9 is stored as 7.
        int currentValue = (int)soundVolumeSlider.value;
        PlayerPrefs.SetInt("SoundVolume", currentValue);
        UISettings.Instance.SetSoundVolume(currentValue);
   }

    private void manageMusicVolumeSlider() {
        int savedValue = PlayerPrefs.GetInt("MusicVolume", 0);
        musicVolumeSlider.value = savedValue;
        musicVolumeSlider.onValueChanged.AddListener((float value) => { musicVolumeSliderChange(); });
    }

    public void musicVolumeSliderChange() {
        int currentValue = (int)musicVolumeSlider.value;
        PlayerPrefs.SetInt("MusicVolume", currentValue);
        UISettings.Instance.SetMusicVolume(currentValue);
    }

    private void manageMuteAllSoundCheckbox() {
        int savedValue = PlayerPrefs.GetInt("MuteAllSound", 0);
        muteAllSoundCheckbox.isOn = savedValue == 1;
        // The saved mute state goes straight to UISettings here, because the listener that would
        // normally forward it is not attached yet.
        UISettings.Instance.MuteAllSounds(savedValue == 1);
        muteAllSoundCheckbox.onValueChanged.AddListener((bool value) => { muteAllSoundCheckboxChange(); });
    }

    private void muteAllSoundCheckboxChange() {
        // Mute is stored as 1 for on and 0 for off.
        int currentValue = muteAllSoundCheckbox.isOn ? 1 : 0;
        PlayerPrefs.SetInt("MuteAllSound", currentValue);
        UISettings.Instance.MuteAllSounds(currentValue == 1);
    }

   private void manageCameraZoomSlider()
    {
        float savedValue = PlayerPrefs.GetFloat("CameraZoom", 7.5f);
        // Slider and zoom mirror each other around 14. A saved size of 7.5 shows as 6.5, and
        // moving the slider up lowers the orthographic size, which zooms in.
        cameraZoomSlider.value = 14 - savedValue;
        // Without an assigned camera, only the slider and PlayerPrefs are updated.
        if (cinemachineCamera != null)
        {
            cinemachineCamera.m_Lens.OrthographicSize = savedValue;
        }
        cameraZoomSlider.onValueChanged.AddListener((float value) => { cameraZoomSliderChange(); });
    }

    public void cameraZoomSliderChange()
    {
        // This reverses the mapping in manageCameraZoomSlider; for example, slider 10 gives size
        // 4.
        float currentValue = 14 - cameraZoomSlider.value;
        PlayerPrefs.SetFloat("CameraZoom", currentValue);
        if (cinemachineCamera != null)
        {
            cinemachineCamera.m_Lens.OrthographicSize = currentValue;
        }
        Debug.Log("Setting camera zoom to " + currentValue);
    }
}
