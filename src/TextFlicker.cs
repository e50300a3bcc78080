/*
 * Hides a TextMeshPro label on Start. When StartFlickerAndFade is called, a coroutine blinks the
 * label twice, holds it at 80% opacity for two seconds, then fades it to full opacity. Only the
 * alpha channel changes, and the RGB color is preserved at every step.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextFlicker : MonoBehaviour
{
    public float flickerDuration = 0.3f;
    public float fadeInDuration = 1.0f;

    private TextMeshProUGUI textComponent;

    void Start()
    {
        textComponent = GetComponent<TextMeshProUGUI>();

        Debug.Log("textComponent");
        Debug.Log(textComponent);

        // Alpha 0 keeps the text invisible until the effect is started.
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0);
    }

    public void StartFlickerAndFade()
    {
        StartCoroutine(FlickerAndFadeIn());
    }

    IEnumerator FlickerAndFadeIn()
    {
        // Flicker effect
        for (int i = 0; i < 2; i++)
        {
            // Fast In
            textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0.8f);
            // Each of the two passes shows the text for 0.1 s and hides it for 0.1 s, so the
            // blinking lasts about 0.4 s.
            yield return new WaitForSeconds(0.1f);
            // Fast out
            textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0);
            yield return new WaitForSeconds(0.1f);
        }

        // Keep color as 80% white
        textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, 0.8f);
        yield return new WaitForSeconds(2f);

        // Slow 100% white
        float elapsedTime = 0f;
        while (elapsedTime < fadeInDuration)
        {
            elapsedTime += Time.deltaTime;
            // Maps elapsed time onto alpha 0.8 to 1.0: with fadeInDuration 1 s and 0.5 s elapsed,
            // alpha = 0.8 + 0.5 × 0.2 = 0.9, and the clamp holds the last frame at 1.0 even when
            // elapsed overshoots.
            float alpha = 0.8f + Mathf.Clamp01(elapsedTime / fadeInDuration) * (1f - 0.8f);
            textComponent.color = new Color(textComponent.color.r, textComponent.color.g, textComponent.color.b, alpha);
            // Waits one frame so Time.deltaTime accumulates into elapsedTime.
            yield return null;
        }
    }
}
