/*
 * Drives grid pathfinding for debugging: each left click builds a fresh PathFinder over the tiles
 * currently visible through the main camera. It then asks for a path from the player's tile to the
 * clicked tile and draws that path. Nothing is kept between clicks, so the searchable area always
 * matches the camera view at the moment of the click. Screen corners and click points are
 * converted to world space and floored to integer tile coordinates before use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridMovementTest : MonoBehaviour
{
    PathFinder pathFinder;
    [SerializeField] private WorldMapHandler worldMapHandler;
    [SerializeField] private GameObject player;
    [SerializeField] private Camera _camera;
    void Awake()
    {
        
    }
   
    void Start()
    {

        drawDebugGrid();
    }

    public Vector3 GetWorldPosition(int x, int y){
        return new Vector3(x,y);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The bottom-left and top-right screen pixels become the world bounds of the
            // pathfinding area. Flooring turns them into tile coordinates, so -8.7 becomes -9.
            Vector3 bottomLeftOfScreen = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 1));
            Vector3 topRightOfScreen = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, 1));
            Debug.Log("bottomLeftOfScreen = " + bottomLeftOfScreen);
            Debug.Log("topRightOfScreen = " + topRightOfScreen);
            Debug.Log(Mathf.FloorToInt(bottomLeftOfScreen.x) + " , " + Mathf.FloorToInt(bottomLeftOfScreen.y) + " , " + Mathf.FloorToInt(topRightOfScreen.x) + " , " + Mathf.FloorToInt(topRightOfScreen.y));
            pathFinder = new PathFinder(Mathf.FloorToInt(bottomLeftOfScreen.x), Mathf.FloorToInt(bottomLeftOfScreen.y), Mathf.FloorToInt(topRightOfScreen.x), Mathf.FloorToInt(topRightOfScreen.y));
            
            Vector3 clickPosition = GetMouseWorldPosition();
            int endX, endY;
            // Flooring makes any point inside a tile select that tile: 2.9 becomes 2 and -0.1
            // becomes -1.
            GetXY(clickPosition, out endX, out endY);
            // The player position is floored like the click position: -0.5 becomes -1 for both.
            List<PathNode> path = pathFinder.FindPath(Mathf.FloorToInt(player.transform.position.x), Mathf.FloorToInt(player.transform.position.y), endX, endY);
            Debug.Log("path");
            Debug.Log(path);
            if(path != null)
            {
                Debug.Log("path.Count");
                Debug.Log(path.Count);
                // Stops one short of Count because each step draws the segment from a node to the
                // next one; a path with one node draws nothing.
                for(int i=0;i<path.Count-1;i++) {
                    
                    Debug.Log(path[i].x + ", " + path[i].y + " -> " + path[i+1].x + ", " + path[i+1].y);
                    // Adding 0.5 on every axis moves each line end from the tile's lower-left
                    // corner to its centre; the lines stay visible for 60 seconds.
                    Debug.DrawLine(new Vector3(path[i].x, path[i].y) * 1f + Vector3.one * 0.5f, new Vector3(path[i+1].x, path[i+1].y) * 1f + Vector3.one * 0.5f, Color.white, 60f);
                }
            }
        }
    }


    public void GetXY(Vector3 worldPosition, out int x, out int y){
        x = Mathf.FloorToInt(worldPosition.x);
        y = Mathf.FloorToInt(worldPosition.y);
    }

    public static Vector3 GetMouseWorldPosition() {
        // Reads the pointer from the Input System's current mouse, converts it through the main
        // camera and zeroes z so the point lies on the 2D plane.
        Vector3 vec = GetMouseWorldPositionWithZ(UnityEngine.InputSystem.Mouse.current.position.ReadValue(), Camera.main);
        vec.z = 0;
        return vec;
    }

    public static Vector3 GetMouseWorldPositionWithZ(Vector3 screenPosition, Camera worldCamera) {
        Vector3 worldPosition = worldCamera.ScreenToWorldPoint(screenPosition);
        return worldPosition;
    }

    private void drawDebugGrid()
    {
        Debug.Log("getting worldMap....");
    }

    void FixedUpdate()
    {
    }
}
