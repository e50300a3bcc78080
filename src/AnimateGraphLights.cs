/*
 * Makes every Light2D under this object, inactive ones included, pulse its falloff intensity
 * between minFalloff and maxFalloff, with one endless coroutine per light.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal; // Needed for Light2D

public class AnimateGraphLights : MonoBehaviour
{
    public float minFalloff = 0.3f;
    public float maxFalloff = 0.8f;
    public float duration = 1f;

    void Start()
    {
        Light2D[] lights = GetComponentsInChildren<Light2D>(true); // true includes inactive children
        foreach (Light2D light in lights)
        {
            StartCoroutine(BounceFalloff(light));
        }
    }

    IEnumerator BounceFalloff(Light2D light)
    {
        while (true)
        {
            // Each half waits for the nested coroutine to finish, so one full cycle takes twice
            // duration.
            yield return StartCoroutine(ChangeFalloff(light, minFalloff, maxFalloff, duration));
            yield return StartCoroutine(ChangeFalloff(light, maxFalloff, minFalloff, duration));
        }
    }

    IEnumerator ChangeFalloff(Light2D light, float start, float end, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            light.falloffIntensity = Mathf.Lerp(start, end, elapsed / duration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Sets the exact end value, because the last Lerp inside the loop uses elapsed/duration
        // below 1.
        light.falloffIntensity = end;
    }
}
