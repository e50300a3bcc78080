/*
 * Displays a hero built from HeroEssentials data: Init creates its visual from the race's HeroSO,
 * names it and places it, and SetPathSteps plays given steps through Character's movement. Because
 * it is flagged as generated at runtime, it skips Character.Start and never sends paths itself.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class HeroDynamic : Character
{
    [SerializeField] private TMP_Text heroName;
    
    private int _id;
    private HeroEssentials heroEssentials;
    private HeroSO heroSO;

    private void Awake()
    {
        // Set in Awake so the flag is in place before Character.Start checks it.
        isDynamicallyGenerated = true;
    }

    public void Init(HeroEssentials hero)
    {
        _id = hero.id;
        name = hero.name;
        heroName.text = name;
        heroEssentials = hero;
        
        heroSO = WorldProps.Instance.getHeroCharacterByRaceId(hero.race_id);
        
        Debug.Log("Adding Other Hero, ID: " + _id + ", name: " + name + "(" + heroSO + ")");
        
        characterVisual = Instantiate(heroSO.GetVisual(), transform);
        
        animator = characterVisual.GetComponent<Animator>();
        animator.speed = 0.125f;
        spriteRenderer = characterVisual.GetComponent<SpriteRenderer>();
        
        transform.position = new Vector2(hero.x, hero.y);
    }

    public int GetId()
    {
        return _id;
    }

    public string GetText()
    {
        return name + ", "+ heroSO.GetRaceName() + ", lvl " + heroEssentials.level;
    }

    public void SetPathSteps(List<Vector2> pathSteps)
    {
        Debug.Log("====> SetPathSteps for hero id: " + _id);
        Debug.Log(characterVisual);
        this.pathSteps = pathSteps;
        // Called with the default, so each new list starts as if from standing and drops the
        // progress of the old step.
        initiateMovement();
    }

    public void Fight()
    {
        animator.CrossFade("Attacking", 0, 0);
    }
}
