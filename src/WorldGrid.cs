/*
 * Lazily creates one shared WorldGrid the first time Instance is read; its size, offset and grid
 * fields are never assigned in this class.
 */
using UnityEngine;

public sealed class WorldGrid
{
    private static WorldGrid instance = null;

    private int width;
    private int height;
    private int xOffset;
    private int yOffset;

    private int[,] gridArray;

    WorldGrid()
    {
    }

    public static WorldGrid Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WorldGrid();
            }
            return instance;
        }
    }
}
