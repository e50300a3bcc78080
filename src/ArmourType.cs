/// <summary>
/// The kinds of armour piece, one per body part.
/// </summary>
public enum ArmourType
{
    breastplate,
    helmet,
    bracers,
    greaves,
    boots,
    gloves
}
