/// <summary>
/// Reply to an attribute-point request: a success flag, a message and the updated hero data.
/// </summary>
public class AddAttributePointResponse
{
    public bool success { get; set; }
    public object message { get; set; }
    public HeroFullData heroData { get; set; }
}
