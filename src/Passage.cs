/// <summary>
/// A passage on the map; stepping onto it opens the PassageCtrl panel.
/// </summary>
public class Passage : Location
{
    public PassageSO locationSO;

    public override LocationType type => LocationType.Passage;

    public override void loadLocation()
    {
        FindObjectOfType<PassageCtrl>(true).loadLocation(this);
    }
}
