using UnityEngine;

/// <summary>
/// A production location on the map; stepping onto it opens the ProductionCtrl panel.
/// </summary>
public class ProductionLocation : Location
{
    [SerializeField] private ProductionLocationSO locationSO;

    public override LocationType type => LocationType.ProductionLocation;

    public ProductionLocationSO getLocationSO() => locationSO;

    public override void loadLocation()
    {
        FindObjectOfType<ProductionCtrl>(true).loadLocation(this);
    }
}
