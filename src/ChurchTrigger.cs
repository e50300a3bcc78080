using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChurchTrigger : MonoBehaviour
{
    public Blackness blackness;
    public TextFlicker demoText;
    public AudioSource textAppearSound;
    public float delayBeforeText = 0.5f; // Verzögerung in Sekunden (nach dem Blackout)

    void Start()
    {
        // Overrides Inspector values; objects tagged Blackness and DemoText must exist with those
        // components.
        blackness = GameObject.FindWithTag("Blackness").GetComponent<Blackness>();
        demoText = GameObject.FindWithTag("DemoText").GetComponent<TextFlicker>();
    }

    /// <summary>
    /// Fires only with a 2D trigger collider here and a Rigidbody2D on at least one of the two
    /// objects.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player") == true){
            Debug.Log("Enter Church");
            TriggerEffect();
        }
    }


    /// <summary>
    /// Every entry by the player starts another fade and schedules another text.
    /// </summary>
    public void TriggerEffect()
    {
        // Starte den Fade-Effekt erst
        blackness.StartFadeIn();
        // Starte anschließend die Coroutine für den Text mit Verzögerung
        StartCoroutine(StartTextAfterDelay());
    }

    // Coroutine, die nach einer Verzögerung den Text startet
    IEnumerator StartTextAfterDelay()
    {
        // Warte, bis der Fade-In abgeschlossen ist + zusätzliche Verzögerung
        yield return new WaitForSeconds(blackness.fadeDuration + delayBeforeText);
        // Waits blackness.fadeDuration + delayBeforeText, e.g. 2 + 0.5 = 2.5 s.
        demoText.StartFlickerAndFade();
        
    }
}
