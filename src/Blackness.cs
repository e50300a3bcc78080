using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Blackness : MonoBehaviour
{
    public float fadeDuration = 2f;
    private Image panelImage;
    private bool isFading = false;
    public KeyCode triggerKey = KeyCode.Space;
    public KeyCode triggerKey2 = KeyCode.Backspace;
    public TextFlicker demoText;
    public float delayBeforeText = 0.1f; // Verzögerung in Sekunden (nach dem Blackout)
    private AudioSource textAppearSound;
    private WorldMusic worldMusic;

    void Start()
    {   
        // Requires an object tagged WorldMusic with a WorldMusic component; FindWithTag returns
        // null otherwise.
        worldMusic = GameObject.FindWithTag("WorldMusic").GetComponent<WorldMusic>();
        textAppearSound = GetComponent<AudioSource>();
        panelImage = GetComponent<Image>();
        // Starts fully black, so the scene stays hidden until the trigger key fades it out.
        panelImage.color = new Color(0f, 0f, 0f, 1f); // Komplett schwarz starten

    }

    void Update()
    {
        // Wenn nicht gerade ein Fade läuft und die Leertaste gedrückt wird, starte den Fade-Out
        if (!isFading && Input.GetKeyDown(triggerKey))
        {
            worldMusic.PlaySong();
            // Set before starting the coroutine so repeated presses start no second fade.
            isFading = true;
            StartCoroutine(FadeOut());
        }
        // Only FadeOut clears isFading, so after this path neither key responds again.
        if (!isFading && Input.GetKeyDown(triggerKey2))
        {
            isFading = true;
            TriggerEffect();
        }
    }

    // Coroutine für das Fade-Out (von schwarz nach transparent)
    IEnumerator FadeOut()
    {
        float elapsedTime = 0f;
        while (elapsedTime < fadeDuration)
        {
            // With fadeDuration 2, after 0.5 s alpha is 0.75; Clamp01 keeps the last step from
            // going below 0.
            elapsedTime += Time.deltaTime;
            // Berechne den aktuellen Alphawert: 1 → 0
            float alpha = Mathf.Clamp01(1f - (elapsedTime / fadeDuration));
            panelImage.color = new Color(0f, 0f, 0f, alpha);
            yield return

            null; // Warte bis zum nächsten Frame
        }
        isFading = false;
        // Guarantees full transparency, including when fadeDuration is 0 and the loop never runs.
        panelImage.color = new Color(0f, 0f, 0f, 0f);
    }


    public void StartFadeIn()
    {
        StartCoroutine(FadeIn());
    }

    // Coroutine für das Fade-In (von transparent nach schwarz)
    IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        // With fadeDuration 0 the loop is skipped and the colour stays as it was.
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // Berechne den aktuellen Alphawert: 0 → 1
            float alpha = Mathf.Clamp01(elapsedTime / fadeDuration);
            panelImage.color = new Color(0f, 0f, 0f, alpha);
            yield return null; // Warte bis zum nächsten Frame
        }
    }

     /// <summary>
     /// Text waits fadeDuration + delayBeforeText, e.g. 2 + 0.1 = 2.1 s, so it appears once the
     /// panel is black.
     /// </summary>
     public void TriggerEffect()
    {
        // Starte den Fade-Effekt erst
        StartFadeIn();
        // Starte anschließend die Coroutine für den Text mit Verzögerung
        StartCoroutine(StartTextAfterDelay());
    }

    // Coroutine, die nach einer Verzögerung den Text startet
    IEnumerator StartTextAfterDelay()
    {
        // Warte, bis der Fade-In abgeschlossen ist + zusätzliche Verzögerung
        yield return new WaitForSeconds(fadeDuration + delayBeforeText);
        // Needs an AudioSource on this object and demoText assigned in the Inspector.
        textAppearSound.Play();
        demoText.StartFlickerAndFade();
        
    }


}
