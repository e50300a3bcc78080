using UnityEngine;

/// <summary>
/// Loads the current mine's ores and mines them.
/// </summary>
public class MineCtrl : MonoBehaviour
{
    public delegate void OreMined();
    public static event OreMined OnOreMined;

    public delegate void MineStatusUpdated(MineStatus mineStatus, HeroDataMining heroData);
    public static event MineStatusUpdated OnMineStatusUpdated;

    public void MineOre(GameObject ore)
    {
    }

    public void MineOreAtHeroPosition(Vector3 position)
    {
    }

    public void RegenerateOres()
    {
    }

    public void LearnOccupationConfirmed(object answer)
    {
    }
}
