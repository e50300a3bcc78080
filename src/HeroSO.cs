/*
 * Hero character asset adding a race name, which GetRaceName returns.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Characters/Heroes")]
public class HeroSO : CharacterSO
{
    [SerializeField] protected string raceName;
    public string GetRaceName() => raceName;
}
