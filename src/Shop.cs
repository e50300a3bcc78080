/// <summary>
/// A shop on the map; stepping onto it opens the ShopCtrl panel.
/// </summary>
public class Shop : Location
{
    public ShopSO locationSO;

    public override LocationType type => LocationType.Shop;

    public override void loadLocation()
    {
        FindObjectOfType<ShopCtrl>(true).loadShop(this);
    }
}
