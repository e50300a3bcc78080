/*
 * Shows a timed message bubble: a call sets the text and a per-type sprite and tint, then a
 * coroutine fades the CanvasGroup in, holds, fades it out and hides it. A new message stops the
 * running coroutine and restarts the cycle from the fade-in, so only the latest message is on
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoBubble : MonoBehaviour
{
    
    public float _defaultDisplayDuration = 2f; // Default display time in seconds
    private float _fadeDuration = 0.5f; // Fade duration in seconds
    
    private Image _backgroundImage;

    [SerializeField]
    private TextMeshProUGUI _infoText;

    [SerializeField]
    private Sprite _infoSprite;

    [SerializeField]
    private Sprite _warningSprite;

    [SerializeField]
    private Sprite _errorSprite;

    [SerializeField]
    private Color _infoColor;

    [SerializeField]
    private Color _warningColor;

    [SerializeField]
    private Color _errorColor;


    /// <summary>
    /// Per-call display time; null means _defaultDisplayDuration is used. It is cleared when a
    /// cycle finishes.
    /// </summary>
    private float? _overrideDisplayDuration;
    private CanvasGroup _canvasGroup;

    private void Awake() {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Replaces any Inspector value with the first TextMeshProUGUI found on this object or its
        // children.
        _infoText = GetComponentInChildren<TextMeshProUGUI>();
        _backgroundImage = GetComponent<Image>();
        
        if (_canvasGroup != null) {
            // Starts hidden, so the bubble only appears through ShowBubble.
            UIHelper.Hide(_canvasGroup);
        }
        
        if (_infoText == null) {
            Debug.LogWarning("TextMeshProUGUI component not assigned.");
        }
    }

    public void ShowInfo(string message, float? displayDuration = null) {
        ShowBubble(message, MessageType.Info, displayDuration);
    }

    public void ShowWarning(string message, float? displayDuration = null) {
        ShowBubble(message, MessageType.Warning, displayDuration);
    }

    public void ShowBubble(string message, MessageType messageType, float? displayDuration = null) {
        _infoText.text = message;
        _overrideDisplayDuration = displayDuration;

        switch(messageType) {
            case MessageType.Info:
                _backgroundImage.sprite = _infoSprite;
                _backgroundImage.color = _infoColor;
                break;
            case MessageType.Warning:
                _backgroundImage.sprite = _warningSprite;
                _backgroundImage.color = _warningColor;
                break;
            case MessageType.Error:
                _backgroundImage.sprite = _errorSprite;
                _backgroundImage.color = _errorColor;
                break;
        }

        // Without a CanvasGroup the text and background still change, but nothing fades or shows.
        if (_canvasGroup != null) {
            // Cuts off a bubble that is still fading or waiting, so its later Hide and its reset
            // of the override cannot hit the new message.
            StopAllCoroutines();
            StartCoroutine(DisplayInfoBubble());
        }
    }

    private IEnumerator DisplayInfoBubble() {

        //Show
        UIHelper.Show(_canvasGroup);

        //Fade In
        float elapsedTime = 0;
        // elapsedTime grows after each yield, so the first frame draws alpha 0; with a 0.5 s fade
        // at 60 fps the ramp spans about 30 frames.
        while (elapsedTime < _fadeDuration)
        {
            _canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / _fadeDuration);
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        _canvasGroup.alpha = 1f; // Ensure full opacity
        
        //Wait
        float _displayDuration = _overrideDisplayDuration ?? _defaultDisplayDuration;
        // This is read after the fade-in: ShowInfo(msg, 5f) holds full opacity for 5 s, while
        // ShowInfo(msg) holds for the default, which is 2 s unless set otherwise.
        yield return new WaitForSeconds(_displayDuration);

        //Fade Out
        elapsedTime = 0;
        while (elapsedTime < _fadeDuration)
        {
            _canvasGroup.alpha = Mathf.Lerp(1f, 0f, elapsedTime / _fadeDuration);
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        
        //Hide
        UIHelper.Hide(_canvasGroup);

        _overrideDisplayDuration = null;
    }

    public enum MessageType
    {
        Info,
        Warning,
        Error
    }
}
