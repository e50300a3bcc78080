/*
 * Ore item asset of the regular kind, with no fields of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Ores/Regular")]
public class RegularOreSO : OreSO
{
}
