/// <summary>
/// A port on the map; stepping onto it opens the PortCtrl panel.
/// </summary>
public class Port : Location
{
    public PortSO locationSO;

    public override LocationType type => LocationType.Port;

    public override void loadLocation()
    {
        FindObjectOfType<PortCtrl>(true).loadLocation(this);
    }
}
