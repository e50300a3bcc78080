/// <summary>
/// The kinds of map location; each Location subclass reports one.
/// </summary>
public enum LocationType
{
    Shop,
    Bank,
    Passage,
    Port,
    ProductionLocation,
    SpotMine
}
