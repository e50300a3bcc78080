/*
 * Shows or hides its own GameObject, keeping a flag so that repeated Show or Hide calls do
 * nothing. The flag only follows calls made through these methods, and two context-menu entries
 * run Show and Hide from the Inspector.
 */
using UnityEngine;

public class StaminaTooltip : MonoBehaviour
{
    private bool isTooltipVisible = false;

    public void ShowTooltip()
    {
        if (isTooltipVisible) return;

        isTooltipVisible = true;
        gameObject.SetActive(true);
    }

    public void HideTooltip()
    {
        if (!isTooltipVisible) return;

        isTooltipVisible = false;
        gameObject.SetActive(false);
    }

    public void ToggleTooltip()
    {
        if (isTooltipVisible)
        {
            HideTooltip();
        }
        else
        {
            ShowTooltip();
        }
    }

    [ContextMenu("Test Show Tooltip")]
    public void TestShowTooltip()
    {
        ShowTooltip();
    }

    [ContextMenu("Test Hide Tooltip")]
    public void TestHideTooltip()
    {
        HideTooltip();
    }

}
