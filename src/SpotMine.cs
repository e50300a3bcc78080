using System;
using UnityEngine;

/// <summary>
/// A mine on the map: stepping onto it enters the mine, stepping off its tile leaves it.
/// </summary>
public class SpotMine : Location
{
    public static event Action<MineSO> OnMineEnter;
    public static event Action OnMineExit;

    public MineSO locationSO;

    public override LocationType type => LocationType.SpotMine;

    private bool _heroInside;

    /// <summary>Entering the mine that the hero is already in (a click on its tile) does not load it again.</summary>
    public override void loadLocation()
    {
        if (_heroInside) return;
        _heroInside = true;
        OnMineEnter?.Invoke(locationSO);
    }

    void Update()
    {
        if (_heroInside && HeroStats.Instance.GetPosition() != (Vector2)transform.position)
        {
            _heroInside = false;
            OnMineExit?.Invoke();
        }
    }
}
