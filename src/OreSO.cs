/*
 * Abstract base for ore items, adding a mapImage sprite beside the item image.
 */
using UnityEngine;

public abstract class OreSO : ItemSO
{
    public Sprite mapImage;
}
