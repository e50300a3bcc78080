using UnityEngine;

/// <summary>
/// A fog patch whose alpha follows the daylight.
/// </summary>
public class FogAnimate : MonoBehaviour
{
    public void SetAlphaDecrease(float ratio)
    {
    }
}
