/*
 * JSON payload for a hero entering or leaving a world, with the hero's essentials.
 */
using UnityEngine;

public class WebSocketHeroWorldData
{
    public int world_id;
    public int hero_id;
    public HeroEssentials hero;
}
