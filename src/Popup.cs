/*
 * Base for popups: Initialize restarts the scale at 0 with goal 1, and Update grows it toward the
 * goal. Close, which Start also wires to the close button, sets the goal to 0 so the popup
 * shrinks, raises the static OnPopupClosed and destroys itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{

    public delegate void PopupClose();
    public static event PopupClose OnPopupClosed;

    [SerializeField]
    private Button _CloseButton;

    [SerializeField]
    private float scaleSpeed = 3f;

    [SerializeField]
    private float goalScale = 1f;

    [SerializeField]
    private AnimationCurve _animationCurveOpen;

    [SerializeField]
    private AnimationCurve _animationCurveClose;

    [SerializeField]
    private float scale;

    void Start()
    {
        initializeCloseButton();
    }

    private void initializeCloseButton()
    {
        _CloseButton.onClick.AddListener(Close);
    }

    void Update()
    {
        if(gameObject.activeSelf == true) {
            scale = Mathf.MoveTowards(scale, goalScale, scaleSpeed * Time.deltaTime);
            if(goalScale == 0) {
                // Closing uses its own curve; when scale reaches goalScale both Lerp ends match,
                // so the curve value no longer matters.
                this.transform.localScale = Vector3.Lerp(new Vector3(scale, scale, scale), new Vector3(goalScale, goalScale, goalScale), _animationCurveClose.Evaluate(scale));
            } else {
                this.transform.localScale = Vector3.Lerp(new Vector3(scale, scale, scale), new Vector3(goalScale, goalScale, goalScale), _animationCurveOpen.Evaluate(scale));
            }

            if(goalScale == 0 && this.transform.localScale == new Vector3(goalScale, goalScale, goalScale)) {
                // The event is static, so every listener hears this for any Popup instance and
                // gets no reference to which popup closed.
                OnPopupClosed();
                Destroy(gameObject);
            }
        }
    }

    public void Initialize()
    {
        scale = 0;
        goalScale = 1;
        this.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void Close()
    {
        goalScale = 0;
    }
}
