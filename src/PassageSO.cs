/*
 * Passage location asset storing the world number and the X and Y coordinates it leads to.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Locations/Passages")]
public class PassageSO : LocationSO
{
    [SerializeField] public int leadsToWorld;
    [SerializeField] public int leadsToCoordX;
    [SerializeField] public int leadsToCoordY;
}
