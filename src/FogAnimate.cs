using UnityEngine;

/// <summary>
/// A fog patch whose alpha follows the daylight.
/// </summary>
public class FogAnimate : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private float _initialAlpha;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _initialAlpha = _spriteRenderer.color.a;
    }

    /// <summary>
    /// Sets the alpha to the fog's own alpha times the ratio of the light to daylight, so it thins out at night.
    /// </summary>
    public void SetAlphaDecrease(float ratio)
    {
        Color color = _spriteRenderer.color;
        color.a = _initialAlpha * ratio;
        _spriteRenderer.color = color;
    }
}
