/*
 * Makes one race option react to the pointer: hovering grows it smoothly by hoverScaleFactor and
 * plays a sound, leaving shrinks it back, and clicking reports this object's name to the
 * RaceChoice above it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RaceChoiceRace : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] public float hoverScaleFactor = 1.1f; // How much to scale when hovering
    [SerializeField] public float hoverSpeed = 5f;        // Animation speed

    private AudioSource _clickSound;
    private AudioSource _hoverSound;

    private Vector3 originalScale;
    private bool isHovered = false;
    
    public void Awake()
    {
        _clickSound = GetComponent<AudioSource>();
        // The hover sound sits on the parent, so options under the same parent share one source.
        _hoverSound = transform.parent.GetComponent<AudioSource>();
        _hoverSound.volume = 0.2f;
    }

    void Start()
    {
        originalScale = transform.localScale;
    }
    
    void Update()
    {
        // A Lerp factor of hoverSpeed*deltaTime moves a fixed fraction of the remaining gap each
        // frame, about 0.08 at 60 frames per second, so the scale eases toward the target.
        if (isHovered)
        {
            // Smoothly scale up
            transform.localScale = Vector3.Lerp(transform.localScale, originalScale * hoverScaleFactor, hoverSpeed * Time.deltaTime);
        }
        else
        {
            // Smoothly scale back to original size
            transform.localScale = Vector3.Lerp(transform.localScale, originalScale, hoverSpeed * Time.deltaTime);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovered = true;
        _hoverSound.Play();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        _clickSound.Play();
        RaceChoice raceChoice = GetComponentInParent<RaceChoice>();
        if (null != raceChoice)
        {
            // The GameObject name is the value passed on, so renaming the object changes what
            // RaceChosen receives.
            raceChoice.RaceChosen(gameObject.name);
        }
    }
}
