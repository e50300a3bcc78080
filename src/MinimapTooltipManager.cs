using UnityEngine;

/// <summary>
/// Keeps at most one tooltip clone, placed in an overlay container so that it is not cut off by the
/// minimap.
/// </summary>
public class MinimapTooltipManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform overlayContainer;

    [SerializeField]
    private RectTransform minimapRect;

    private GameObject activeTooltipClone;

    // Called by the trigger
    public void ShowTooltip(GameObject tooltip)
    {
        if (!overlayContainer) return;

        // The clone of a tooltip not yet hidden goes first, so one is shown at a time.
        HideTooltip(tooltip);

        // Clone the tooltip
        activeTooltipClone = Instantiate(tooltip, overlayContainer);
        activeTooltipClone.name = tooltip.name + " (Clone)";
        activeTooltipClone.SetActive(true);

        // Position it above the marker it belongs to
        Vector3 posOfMarkerInsideMinimap = tooltip.transform.parent.localPosition;
        RectTransform tooltipRect = activeTooltipClone.GetComponent<RectTransform>();
        // 40 local units above the marker's position.
        Vector3 tooltipOffset = new Vector3(0, 40, 0);
        tooltipRect.localPosition = posOfMarkerInsideMinimap + tooltipOffset;
    }

    // Called by the trigger
    public void HideTooltip(GameObject tooltip)
    {
        // Destroys whichever clone is current, whatever tooltip is passed in.
        if (activeTooltipClone != null)
        {
            Destroy(activeTooltipClone);
        }
    }
}
