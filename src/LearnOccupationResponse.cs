/// <summary>
/// Reply to a learn-occupation request: a success flag and a message.
/// </summary>
public class LearnOccupationResponse
{
    public bool success { get; set; }
    public string message { get; set; }
}
