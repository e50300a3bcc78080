/*
 * Builds a fixed-size rectangle of PathNode cells covering world tiles from (xMin, yMin) up to but
 * not including (xMax, yMax), asking WorldMap once per cell whether that tile is walkable. Cells
 * are stored at zero-based array indices, and offsetX and offsetY convert between those indices
 * and world tile coordinates. Lookups by Vector3 subtract the offset and then floor, so any point
 * inside a tile maps to that tile's cell. Anything outside the rectangle yields null.
 */
using UnityEngine;

public class Grid
{
    int offsetX, offsetY;
    int width, height;
    PathNode[,] gridArray;
    WorldMap worldMap;

    public Grid(int xMin, int yMin, int xMax, int yMax)
    {
        worldMap = WorldMap.Instance;
        offsetX = xMin;
        offsetY = yMin;
        // The max bounds are exclusive: xMin -5 and xMax 5 give width 10, with indices 0..9
        // covering world x -5..4. A max below its min gives a negative size, which the array
        // creation rejects with an exception.
        width = (xMax-xMin);
        height = (yMax-yMin);
        gridArray = new PathNode[width, height];

        for(int i=0;i<gridArray.GetLength(0);i++){
            for(int j=0;j<gridArray.GetLength(1);j++){
                // Each node is given the world tile's walkability, while its own x and y stay
                // array indices.
                bool isWalkable = worldMap.isPositionWalkable(gridArrayIndexToWorldPositionX(i), gridArrayIndexToWorldPositionY(j), false);
                gridArray[i,j] = new PathNode(this, i, j, isWalkable);
            }
        }
    }

    public int gridArrayIndexToWorldPositionX(int x)
    {
        return x + this.offsetX;
    }

    public int gridArrayIndexToWorldPositionY(int y)
    {
        return y + this.offsetY;
    }

    public PathNode translateToWorldPosition(PathNode node)
    {
        // Mutates the passed node in place, shifting its index coordinates into world coordinates;
        // calling it twice on the same node adds the offset twice.
        node.x = node.x + this.offsetX;
        node.y = node.y + this.offsetY;
        return node;
    }

    public void test(int x, int y)
    {
        Debug.Log("test in Grid: " + worldMap.isPositionWalkable(x, y, true));
    }

    public int GetWidth(){
        return width;
    }

    public int GetHeight(){
        return height;
    }

    public Vector3 GetWorldPosition(int x, int y){
        return new Vector3(x,y);
    }

    public void GetXY(Vector3 worldPosition, out int x, out int y){
        x = Mathf.FloorToInt(worldPosition.x);
        y = Mathf.FloorToInt(worldPosition.y);
    }

    public PathNode GetGridObject(int x, int y)
    {
        // The bounds check makes lookups outside the rectangle return null rather than throw.
        if(x >= 0 && y >= 0 && x < width && y < height){
            return gridArray[x, y];
        }
        else
        {
            return null;
        }
    }

    public PathNode GetGridObject(Vector3 worldPosition)
    {
        // Example: with offsetX -5, world x -4.3 becomes 0.7, which floors to index 0, the cell
        // for world tile -5.
        worldPosition = new Vector3(worldPosition.x-offsetX, worldPosition.y-offsetY, 0);
        int x, y;
        GetXY(worldPosition, out x, out y);
        return GetGridObject(x, y);
    }

    private void showDebugGrid()
    {
        for(int i=0; i < gridArray.GetLength(0);i++){
            for(int j=0; j < gridArray.GetLength(1);j++){
                Debug.DrawLine(GetWorldPosition(i , j), GetWorldPosition(i  , j+1), Color.white, 100f);
                Debug.DrawLine(GetWorldPosition(i , j), GetWorldPosition(i+1, j), Color.white, 100f);
            }
        }
        Debug.DrawLine(GetWorldPosition(0, height), GetWorldPosition(width, height), Color.white, 100f);
        Debug.DrawLine(GetWorldPosition(width, 0), GetWorldPosition(width, height), Color.white, 100f);
    }
}
