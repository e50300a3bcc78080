/// <summary>
/// Where an equipped item sits on the hero: the slots of the equipment panel are named after
/// these values.
/// </summary>
public enum EquipmentPlacement
{
    RightHand,
    LeftHand,
    Amulet,
    Helm,
    FirstRing,
    SecondRing,
    Chest,
    FirstGlove,
    SecondGlove,
    Head,
    Shoulders,
    Shins,
    Feet,
    Palms
}
