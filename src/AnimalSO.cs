/*
 * Animal character asset holding a rectangle, which GetArea returns as (bottom-left, top-right).
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Characters/Animals")]
public class AnimalSO : CharacterSO
{
    [SerializeField] private Vector2 bottomLeftCornerOfArea;
    [SerializeField] private Vector2 topRightCornerOfArea;

    public (Vector2, Vector2) GetArea()
    {
        return (bottomLeftCornerOfArea, topRightCornerOfArea);
    }
}
