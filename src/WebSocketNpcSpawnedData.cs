/*
 * Payload of an "npc_spawned" message: NPC id, type, x/y position and facing.
 */
using UnityEngine;

public class WebSocketNpcSpawnedData
{
    public int world_id;
    public string npc_id;
    public string type_id;
    public int x;
    public int y;
    public string facing;
}
