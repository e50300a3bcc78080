/*
 * Casual NPC asset with an inspector useArea flag and a rectangle that GetArea returns as
 * (bottom-left, top-right).
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Characters/CasualNPC")]
public class CasualNPCSO : CharacterSO
{
    [SerializeField] private bool useArea;
    [SerializeField] private Vector2 bottomLeftCornerOfArea;
    [SerializeField] private Vector2 topRightCornerOfArea;

    public (Vector2, Vector2) GetArea()
    {
        return (bottomLeftCornerOfArea, topRightCornerOfArea);
    }
}
