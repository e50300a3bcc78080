/*
 * Enemy character asset whose public fields hold level, name, six attribute scores, and health,
 * stamina and mana values.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Characters/Enemies")]
public class EnemySO : CharacterSO
{
    public int level;
    public string name;
    public int strength;
    public int endurance;
    public int quickness;
    public int vitality;
    public int dexterity;
    public int intelligence;
    public int health;
    public int stamina;
    public int mana;
}
