/// <summary>
/// A bank on the map; stepping onto it opens the BankCtrl panel.
/// </summary>
public class Bank : Location
{
    public LocationSO locationSO;

    public override LocationType type => LocationType.Bank;

    public override void loadLocation()
    {
        FindObjectOfType<BankCtrl>(true).loadBank(this);
    }
}
