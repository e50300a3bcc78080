/*
 * Moves a character tile by tile along a grid path. setPath asks PathFinder for nodes and turns
 * them into unit step vectors in pathSteps, plus a serialized string for WebSocketsMapMovement.
 * FixedUpdate then moves toward each step, snaps to whole coordinates when it is done and advances
 * to the next. Subclasses hook in through the virtual methods for persisting position, finding
 * locations, sounds and stopping. A zero currentStep is the shared signal that the character is
 * standing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    protected GameObject walkingSounds;
    [SerializeField] private  float moveSpeed = 3f;
    
    protected GameObject characterVisual;
    protected Animator animator;
    protected SpriteRenderer spriteRenderer;
    
    protected PathFinder pathFinder;
    protected string _webSocketSteps;
    protected WebSocketsMapMovement _webSockets;
    
    protected Vector3 targetPosition;
    protected List<Vector3> pathVectorList;
    protected Vector2 currentStep = Vector2.zero;
    protected Vector2 stepHeroPositionChange = Vector2.zero;
    private Vector2 movementValue;
    private Vector2 heroPositionChange;
    
    protected List<Vector2> pathSteps;
    protected int currentPathStep;
    protected bool currentStepIsDiagonal;
    
    protected GameObject _currentlyFoughtNPC;
    
    protected bool isDynamicallyGenerated;
    
    /// <summary>
    /// Characters built at runtime skip this and set up their visual themselves; all others need
    /// characterVisual assigned before Start runs.
    /// </summary>
    protected void Start()
    {
        if (isDynamicallyGenerated)
        {
            return;
        }
        
        animator = characterVisual.GetComponent<Animator>();
        animator.speed = 0.125f;
        spriteRenderer = characterVisual.GetComponent<SpriteRenderer>();
        spriteRenderer.spriteSortPoint = SpriteSortPoint.Pivot;

        characterVisual.transform.localPosition = new Vector2(0, -0.1f);
    }

    /*
     * setting Hero's path to go to target
     */
    protected void setPath(PathFinder pathFinder, int x, int y)
    {
        if (pathFinder == null)
        {
            Debug.LogError("PathFinder is null!");
            return;
        }
        
        // Starts from the tile the current step leads to; the int cast truncates toward zero, so
        // it relies on positions being snapped to whole numbers.
        List<PathNode> pathVector = pathFinder.FindPath(
            (int)(transform.position.x + currentStep.x),
            (int)(transform.position.y + currentStep.y),
            x,
            y);

        // One node or none means the target is the start or cannot be reached, and any walk in
        // progress continues unchanged.
        if (pathVector == null || pathVector.Count <= 1)
        {
            return;
        }

        pathSteps = new List<Vector2>();
        _webSocketSteps = "";
        
        //we add 1 if it's a first step after standing or first step after another step (because next step is set durring the current step)
        if (currentStep != Vector2.zero)
        {
            pathSteps.Add(currentStep);
        }

        for (int i = 0; i < pathVector.Count - 1; i++)
        {
            Vector2 step = new Vector2(
                pathVector[i + 1].x - pathVector[i].x,
                pathVector[i + 1].y - pathVector[i].y);
            pathSteps.Add(step);
            
            //serialize to websockets
            if (_webSocketSteps != "")
            {
                _webSocketSteps += ";";
            }
            // Each step is encoded as one number, x + 200*y; for example, step (1,-1) becomes
            // -199, and steps (1,0),(0,1) give "1;200".
            _webSocketSteps += step.x + 200 * step.y;
        }

        // When already moving, the prepended current step keeps its progress; when standing, the
        // walk starts fresh and the path is sent at once.
        initiateMovement(currentStep == Vector2.zero);
    }

    protected void initiateMovement(bool fromStanding = true)
    {
        currentPathStep = 0;
        // pathSteps must hold at least one step here.
        currentStep = pathSteps[currentPathStep];

        if (fromStanding)
        {
            stepHeroPositionChange = Vector2.zero;

            sendWebsocketsPathRequest();
        }
        
        setCurrentStepDiagonal();
        startWalking();
    }

    protected void startWalking()
    {
        walkingSoundStart();
        animator.CrossFade("Walking", 0, 0);
    }

    protected void setCurrentStepDiagonal()
    {
        currentStepIsDiagonal = false;
        // A diagonal step is one where both axes have magnitude 1.
        if (Mathf.Abs(currentStep.x) == 1 && Mathf.Abs(currentStep.y) == 1)
        {
            currentStepIsDiagonal = true;
        }
    }

    protected void FixedUpdate()
    {
        if (currentStep == Vector2.zero)
        {
            return;
        }

        movementValue = currentStep;
        if (currentStepIsDiagonal)
        {
            // Scales diagonal steps by about 1/√2, so speed along the diagonal roughly matches a
            // straight step.
            movementValue = new Vector2(0.71f * currentStep.x, 0.71f * currentStep.y);
        }

        // True while each moving axis has covered less than its step. For a (1,0) step at
        // moveSpeed 3 and 0.02 s per fixed tick, each tick adds 0.06; the step reaches 1.02 after
        // 17 ticks and snaps on the next.
        bool stepInProgress =
            (Mathf.Abs(currentStep.x) == 0 || Mathf.Abs(currentStep.x) > Mathf.Abs(stepHeroPositionChange.x)) &&
            (Mathf.Abs(currentStep.y) == 0 || Mathf.Abs(currentStep.y) > Mathf.Abs(stepHeroPositionChange.y));

        if (stepInProgress)
        {
            //moving char
            heroPositionChange = movementValue * moveSpeed * Time.fixedDeltaTime;
            transform.position += new Vector3(heroPositionChange.x, heroPositionChange.y);
            stepHeroPositionChange += heroPositionChange;
        }
        else
        {
            // Rounding drops the overshoot, which keeps later steps and path starts on the grid.
            transform.position = new Vector2((float)System.Math.Round(transform.position.x), (float)System.Math.Round(transform.position.y));
            if(!persistPlayerPosition()){
                Debug.LogError("No stamina OR Health... ending stroll");
                endStroll(); return;
            }
            
            // Sends any path that setPath stored while this step was under way.
            sendWebsocketsPathRequest();
            
            currentPathStep++;
            if (currentPathStep >= pathSteps.Count)
            {
                endStroll();
            }
            else
            {
                currentStep = pathSteps[currentPathStep];
                stepHeroPositionChange = Vector2.zero;
                setCurrentStepDiagonal();
            }
            
            // Runs after advancing, including when the stroll has just ended.
            checkForLocationFound();
        }
        
        // flip sprite if nessesary
        if (currentStep.x < 0)
            spriteRenderer.flipX = true;
        else if (currentStep.x > 0)
            spriteRenderer.flipX = false;
    }
    
    /*function must be called after one full step*/
    private void sendWebsocketsPathRequest()
    {
        // Characters generated at runtime never send, and clearing the string makes each path go
        // out once.
        if (!isDynamicallyGenerated && _webSocketSteps != "")
        {
            _webSockets.registerNewPath(_webSocketSteps);
            _webSocketSteps = "";
        }
    }
    
    protected virtual void stopStroll()
    {
        //empty
    }
    
    /*
     * Persist player position
     * @returns bool - returns true if player can continue - has enough HP and Stamina
     */
    protected virtual bool persistPlayerPosition()
    {
        return true;
    }
    
    protected virtual bool checkForLocationFound()
    {
        return false;
    }
    
    protected virtual void walkingSoundStart()
    {
        //empty
    }
    
    protected virtual void walkingSoundStop()
    {
        //empty
    }

    /// <summary>
    /// Zeroing currentStep stops FixedUpdate from moving, and the animator speed goes back to its
    /// idle value.
    /// </summary>
    protected void endStroll()
    {
        currentStep = Vector2.zero;
        animator.speed = 0.125f;
        animator.CrossFade("Idle", 0, 0);
        stopStroll();
        walkingSoundStop();
    }

    public void Die()
    {
        animator.CrossFade("Dying", 0, 0);
        // The object is destroyed one second later, which leaves time for the Dying animation.
        StartCoroutine(dying());
    }

    private IEnumerator dying()
    {
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
