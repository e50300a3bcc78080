/*
 * Finds the Vignette override in the Volume profile during Awake. In Start it sets the vignette
 * intensity to 0.5 when the hero's world is underground and otherwise leaves the profile's value.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class GlobalVolumeInit : MonoBehaviour
{
    private Volume volume;
    private Vignette vignette;
    
    void Awake()
    {
        volume = GetComponent<Volume>();
        volume.profile.TryGet(out vignette);
    }

    void Start()
    {
        if (WorldProps.Instance.IsHeroWorldUnderground())
        {
            vignette.intensity.value = 0.5f;
        }
    }
}
