using UnityEngine;

/// <summary>
/// Places the world's monsters and casual characters and runs the hero's fights.
/// </summary>
public class NPCCtrl : MonoBehaviour
{
    public delegate void FightEnded(string animation);
    public static event FightEnded OnFightEnded;

    public void fight(GameObject npc)
    {
    }
}
