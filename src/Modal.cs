/*
 * Animates its own scale toward goalScale each frame. Once fully scaled down to zero, it raises
 * OnModalClosed and destroys itself. The labels, speed and curves are protected so derived modals
 * can use them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Modal : MonoBehaviour
{

    public delegate void ModalClose();
    public static event ModalClose OnModalClosed;

    [SerializeField]
    protected TextMeshProUGUI _title;

    [SerializeField]
    protected TextMeshProUGUI _description;

    [SerializeField]
    protected float scaleSpeed = 3f;

    [SerializeField]
    protected float goalScale = 1f;

    [SerializeField]
    protected AnimationCurve _animationCurveOpen;

    [SerializeField]
    protected AnimationCurve _animationCurveClose;

    [SerializeField]
    protected float scale;

    void Update()
    {
        if(gameObject.activeSelf == true) {
            // scale moves linearly at scaleSpeed per second, so 0 to 1 at speed 3 takes about a
            // third of a second; the curve only shapes the blend toward the goal.
            scale = Mathf.MoveTowards(scale, goalScale, scaleSpeed * Time.deltaTime);
            if(goalScale == 0) {
                this.transform.localScale = Vector3.Lerp(new Vector3(scale, scale, scale), new Vector3(goalScale, goalScale, goalScale), _animationCurveClose.Evaluate(scale));
            } else {
                this.transform.localScale = Vector3.Lerp(new Vector3(scale, scale, scale), new Vector3(goalScale, goalScale, goalScale), _animationCurveOpen.Evaluate(scale));
            }

            // A goalScale of 0 is the close signal; the check passes once scale itself reaches 0,
            // since Lerp between two zero vectors is zero.
            if(goalScale == 0 && this.transform.localScale == new Vector3(goalScale, goalScale, goalScale)) {
                OnModalClosed?.Invoke();
                Destroy(gameObject);
            }
        }
    }
}
