/*
 * Shared walkability grid for the world. initWorldMap sizes an int array from tile bounds and
 * clears it, setPositionAsUnWalkable marks cells with 1, and isPositionWalkable treats 0 as
 * walkable. World cell coordinates become array indices by subtracting the minimum corner, so
 * negative tile positions still fit.
 */
using System.Numerics;
using UnityEngine;

public class WorldMap
{

    public int width;
    public int height;
    public int offsetX;
    public int offsetY;

    public int xMin;
    public int xMax;
    public int yMin;
    public int yMax;


    public int [,] gridArray;

    private static readonly WorldMap instance;

    static WorldMap()
    {
        instance = new WorldMap();
    }

    private WorldMap()
    {

    }

    public static WorldMap Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Max bounds are exclusive, as in Unity's BoundsInt. For example, xMin -10 and xMax 20 give
    /// width 30, world x -10 maps to index 0, 19 maps to 29, and 20 is out of range. This must run
    /// before the other methods, since gridArray is null until then.
    /// </summary>
    public void initWorldMap(int xMin, int yMin, int xMax, int yMax)
    {
        this.xMin = xMin;
        this.xMax = xMax;
        this.yMin = yMin;
        this.yMax = yMax;

        offsetX = xMin;
        offsetY = yMin;

        width = xMax - xMin;
        height = yMax - yMin;

        gridArray = new int[width, height];

        setGridToAllZeroes();
    }

    public void setPositionAsUnWalkable(int x, int y)
    {
        // Positions outside the grid are dropped, so tiles beyond the sized area do not throw.
        if(x - offsetX>=0 && x - offsetX < width && y - offsetY >= 0 && y - offsetY < height)
        {
            gridArray[x - offsetX, y - offsetY] = 1;
        }
        
    }

    public bool isPositionWalkable(int worldX, int worldY, bool debug)
    {
        int x = worldPositionXToGridArrayIndex(worldX);
        int y = worldPositionYToGridArrayIndex(worldY);

        // Verificar si los índices están fuera de los límites
        if (x < 0 || y < 0 || x >= gridArray.GetLength(0) || y >= gridArray.GetLength(1))
        {
            return false; // Si está fuera de los límites, se considera no caminable
        }

        // Debug only adds logging; it never changes the result.
        if (debug)
        {
            Debug.Log("x="+x+", y="+y );
            Debug.Log("width="+width+", h="+height );

            Debug.Log("worldX="+worldX+", worldY="+worldY );
            Debug.Log("offsetX="+offsetX+", offsetY="+offsetY );
        }
        
        return gridArray[x, y] == 0;
    }

    int worldPositionXToGridArrayIndex(int worldX)
    {
        return worldX - offsetX;
    }

    int worldPositionYToGridArrayIndex(int worldY)
    {
        return worldY - offsetY;
    }

    /// <summary>
    /// A new int array already holds zeroes, so after initWorldMap every cell starts out walkable.
    /// </summary>
    void setGridToAllZeroes()
    {
        for (int x = 0; x < gridArray.GetLength(0); x++)
        {
            for (int y = 0; y < gridArray.GetLength(1); y++)
            {
                gridArray[x, y] = 0;
            }
        }
    }
    
}
