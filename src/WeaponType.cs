/// <summary>
/// Four weapon kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum WeaponType
{
    one_handed,
    two_handed,
    range,
    wands
}
