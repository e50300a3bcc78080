/// <summary>
/// Collect reply: a success flag, a message, a HeroItem and a quantity.
/// </summary>
public class CollectProducedResponse
{
    public bool success { get; set; }
    public string message { get; set; }
    public HeroItem heroItem { get; set; }
    public int quantity { get; set; }
}
