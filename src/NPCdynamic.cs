using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monster or a casual character that the code creates at run time, like HeroDynamic: NPCCtrl
/// places it, it strolls along the movement graph, fights and dies.
/// </summary>
public class NPCdynamic : Character
{
    private string _id;

    private void Awake()
    {
        // Set in Awake so it is already true when Character.Start runs and skips its setup.
        isDynamicallyGenerated = true;
    }

    public void Init(string id, CharacterSO character, int x, int y, string facing)
    {
        _id = id;
        name = character.name;
        characterVisual = Instantiate(character.GetVisual(), transform);
        animator = characterVisual.GetComponent<Animator>();
        animator.speed = 0.125f;
        spriteRenderer = characterVisual.GetComponent<SpriteRenderer>();
        spriteRenderer.flipX = facing == "left";
        transform.position = new Vector2(x, y);
    }

    public string GetId()
    {
        return _id;
    }

    /// <summary>
    /// Turns to the hero, who stands on the other side, and attacks.
    /// </summary>
    public void Fight(bool npcIsOnRight)
    {
        spriteRenderer.flipX = npcIsOnRight;
        animator.CrossFade("Attacking", 0, 0);
    }

    public void Action(string animation)
    {
        animator.CrossFade(animation, 0, 0);
    }

    /// <summary>
    /// Walks a stroll of the movement graph from here, tile by tile between its vertices.
    /// </summary>
    public void SetRandomPath()
    {
        Vertex from = new Vertex(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        // The stroll holds the vertices after the start, the next one on top.
        Stack<Vertex> stroll = NPCPathFinderMenager.Instance.GetRandomStroll(from.X, from.Y);
        if (stroll == null || stroll.Count == 0)
        {
            return;
        }
        List<Vector2> steps = new List<Vector2>();
        while (stroll.Count > 0)
        {
            Vertex to = stroll.Pop();
            for (int x = from.X, y = from.Y; x != to.X || y != to.Y;)
            {
                Vector2 step = new Vector2(System.Math.Sign(to.X - x), System.Math.Sign(to.Y - y));
                steps.Add(step);
                x += (int)step.x;
                y += (int)step.y;
            }
            from = to;
        }
        pathSteps = steps;
        initiateMovement();
    }
}
