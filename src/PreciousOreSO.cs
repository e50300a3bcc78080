/*
 * Ore item asset of the precious kind, with no fields of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Ores/Precious")]
public class PreciousOreSO : OreSO
{
}
