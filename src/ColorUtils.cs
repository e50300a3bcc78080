/*
 * Returns a copy of a color with its alpha clamped into 0 to 1.
 */
using UnityEngine;

public class ColorUtils
{
    public static Color ChangeAlpha(Color color, float alpha)
    {
        alpha = Mathf.Clamp(alpha, 0f, 1f);
        return new Color(color.r, color.g, color.b, alpha);
    }
}
