/*
 * Pairs the player's HeroEssentials with a list of active heroes.
 */
using System.Collections.Generic;

public class EssentialDataResponse
{
    public HeroEssentials heroData { get; set; }
    public List<HeroEssentials> activeHeroes { get; set; }
}
