/*
 * Produce item asset with no fields of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Produce")]
public class ProduceSO : ItemSO
{
}
