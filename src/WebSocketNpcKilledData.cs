/*
 * Payload of an "npc_killed" message: the killed NPC's id and its world.
 */
using UnityEngine;

public class WebSocketNpcKilledData
{
    public int world_id;
    public string npc_id;
}
