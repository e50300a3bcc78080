/// <summary>
/// A monster or casual character that the code creates at run time.
/// </summary>
public class NPCdynamic : Character
{
    public void Fight(bool npcIsOnRight)
    {
    }

    public void SetRandomPath()
    {
    }

    public void Action(string animation)
    {
    }
}
