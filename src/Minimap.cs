/*
 * Hides this object's CanvasGroup through UIHelper when SpotMine or AreaMine reports a mine entry,
 * and shows it again on exit. Handlers are added in OnEnable and removed in OnDisable, so a
 * disabled minimap receives none.
 */
using UnityEngine;

public class Minimap : MonoBehaviour
{
    private void OnEnable()
    {
        SpotMine.OnMineEnter += minimapHide;
        SpotMine.OnMineExit += minimapShow;

        AreaMine.OnMineEnter += minimapHide;
        AreaMine.OnMineExit += minimapShow;
    }

    private void OnDisable()
    {
        SpotMine.OnMineEnter -= minimapHide;
        SpotMine.OnMineExit -= minimapShow;

        AreaMine.OnMineEnter -= minimapHide;
        AreaMine.OnMineExit -= minimapShow;
    }

    private void minimapShow()
    {
        UIHelper.Show(gameObject.GetComponent<CanvasGroup>());
    }

    private void minimapHide(MineSO locationSO)
    {
        UIHelper.Hide(gameObject.GetComponent<CanvasGroup>());
    }
}
