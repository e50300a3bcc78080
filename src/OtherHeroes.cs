/*
 * Holds the other players' heroes for the whole process: the essentials list received from the
 * server and the spawned HeroDynamic objects. World fills and empties it. Lookups by id scan the
 * list and return the first match.
 */
using System.Collections.Generic;
using UnityEngine;


public class OtherHeroes
{
    private List<HeroEssentials> heroesEssentials;
    private List<HeroDynamic> heroes;
    /// <summary>
    /// The static constructor creates the one instance the first time the type is used, and the
    /// private constructor blocks any other.
    /// </summary>
    private static readonly OtherHeroes instance;

    static OtherHeroes()
    {
        instance = new OtherHeroes();
    }

    private OtherHeroes()
    {
        heroes = new List<HeroDynamic>();
    }

    public static OtherHeroes Instance
    {
        get { return instance; }
    }

    public void PopulateHeroesEssentials(List<HeroEssentials> heroesEssentials)
    {
        // Stores the list reference as given; the field stays null until this is called.
        this.heroesEssentials = heroesEssentials;
    }

    public List<HeroEssentials> GetHeroesEssentials()
    {
        return heroesEssentials;
    }

    public void AddHero(HeroDynamic hero)
    {
        heroes.Add(hero);
    }

    public void RemoveHero(HeroDynamic hero)
    {
        heroes.Remove(hero);
    }

    public List<HeroDynamic> GetHeroes()
    {
        // Returns the live list; World copies it with ToArray before removing entries while
        // looping over them.
        return heroes;
    }

    public HeroDynamic GetHeroById(int id)
    {
        foreach (var hero in heroes)
        {
            if (hero.GetId() == id)
            {
                return hero;
            }
        }
        return null;
    }

    public bool HeroIdExists(int id)
    {
        foreach (var hero in heroes)
        {
            if (hero.GetId() == id)
            {
                return true;
            }
        }
        return false;
    }
}
