/// <summary>
/// Consumables come in two kinds: food and drink.
/// </summary>
public enum ConsumableType
{
    food,
    drink
}
