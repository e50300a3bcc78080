/// <summary>
/// Wraps a HeroFullData with a success flag, an error value and a server start time string.
/// </summary>
public class HeroFullDataResponse
{
    public bool success { get; set; }
    public object errorMessage { get; set; }
    public HeroFullData heroData { get; set; }
    public string serverStartTime { get; set; }
}
