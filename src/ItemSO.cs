/*
 * Abstract base for item assets, adding a sprite image to the inherited guid.
 */
using UnityEngine;

public abstract class ItemSO : BaseScriptableObject
{
    public Sprite image;
}
