/// <summary>
/// The seven months of the game year, numbered from 1.
/// </summary>
public enum GameMonth
{
    January = 1,
    February = 2,
    March = 3,
    April = 4,
    May = 5,
    June = 6,
    July = 7
}
