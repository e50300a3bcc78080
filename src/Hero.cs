/*
 * Drives the player hero on a tile map by turning mouse clicks and touch taps into mining,
 * fighting, opening an action menu or walking along a path. Input System callbacks built in Awake
 * call the click and touch handlers. These convert screen points to world points and pass most
 * input to HandleInput, where a UI check, health and stamina checks, and then a point raycast
 * choose the action. Static events from the mine, NPC, stats and settings code switch animations,
 * revive the hero or set the walking volume. Each persisted step costs one stamina and is sent on
 * through the movement socket component.
 */
using System.Collections.Generic;

using Proyecto26;

using Sonity;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.Tilemaps;

using Random = UnityEngine.Random;

public class Hero : Character
{
    // Events
    [SerializeField] private MineCtrl _mineCtrl;

    /// <summary>
    /// Receives the fought NPC in fightNPC, after the attack animation and weapon sound have
    /// started.
    /// </summary>
    [SerializeField] private NPCCtrl _NPCCtrl;

    // Action Menu
    [SerializeField] private ActionMenu _actionMenu;

    [SerializeField] private PopupManager _pop;

    /// <summary>
    /// Taken from the action menu in Awake; UIHelper.Show uses it to reveal the menu when another
    /// hero is right-clicked.
    /// </summary>
    private CanvasGroup _actionMenuCanvasGroup;

    private InputActionAsset _inputActionAsset;
    /// <summary>
    /// Owns the three actions below; their callbacks fire only while this map is enabled.
    /// </summary>
    private InputActionMap _actionMap;
    private InputAction _leftClickAction;
    private InputAction _rightClickAction;
    private InputAction _touchAction;

    private Collider2D _heroCollider;

    /// <summary>
    /// Found by GameObject name in Start; raycast hits on this tilemap are dropped in HandleInput,
    /// so clicking it neither mines, fights nor walks.
    /// </summary>
    private Tilemap _objectsTilemap;

    public GameObject markerPrefab;

    private RequestHelper currentRequest;

    private void OnEnable()
    {
        // OnDisable removes the same handlers, so a disabled hero stops reacting to these static
        // events.
        MineCtrl.OnOreMined += oreMined;
        NPCCtrl.OnFightEnded += fightEnded;
        HeroStats.OnHeroDataUpdated += tryRessurect;
        UISettings.OnSoundVolumeUpdated += SoundVolumeUpdated;
    }

    private void OnDisable()
    {
        MineCtrl.OnOreMined -= oreMined;
        NPCCtrl.OnFightEnded -= fightEnded;
        HeroStats.OnHeroDataUpdated -= tryRessurect;
        UISettings.OnSoundVolumeUpdated -= SoundVolumeUpdated;
    }

    private void SoundVolumeUpdated(int volume)
    {
        // The settings volume is an integer scaled by ten, so 7 becomes an AudioSource volume of
        // 0.7; the float cast keeps 7 / 10 from becoming 0.
        var localVolume = (float)volume / 10;
        _heroAudioPlayer.volume = localVolume;
    }

    private void oreMined()
    {
        // Ends the attacking animation started by mineOre or mineOreAtHeroPosition.
        animator.CrossFade("Idle", 0f);
    }

    private void fightEnded(string animation)
    {
        animator.CrossFade(animation, 0f);
        // Clearing the NPC means fightNPC must be reached again through HandleInput before another
        // NPC is referenced.
        _currentlyFoughtNPC = null;
    }

    private void tryRessurect()
    {
        // If we are dying
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dying"))
        {
            // and the hero has more resources then we can rez instantly
            if (_heroStats.HasStamina() && _heroStats.HasHealth())
            {
                // The hero returns to Idle only while base layer 0 is in Dying and both stamina
                // and health are available again; otherwise the dying state stays.
                animator.CrossFade("Idle", 0f);
            }
        }
    }


    //Hero Audio
    private AudioSource _heroAudioPlayer;

    [SerializeField] private AudioClip _walkingSound;

    private Camera worldCamera;

    private HeroStats _heroStats;

    private void Awake()
    {
        // Cached here because Start and every input handler read the stats.
        _heroStats = HeroStats.Instance;

        initiateInputActions();

        _heroAudioPlayer = GetComponent<AudioSource>();
        // The clip is assigned once; walkingSoundStart and walkingSoundStop only play and stop it.
        _heroAudioPlayer.clip = _walkingSound;
        _heroCollider = GetComponent<Collider2D>();

        _webSockets = gameObject.GetComponent<WebSocketsMapMovement>();
        _actionMenuCanvasGroup = _actionMenu.GetComponent<CanvasGroup>();
    }

    private void initiateInputActions()
    {
        // The asset and map are built in code, with the bindings given as path strings.
        var actionMap = new InputActionAsset().AddActionMap("DefaultMap");
        _actionMap = actionMap;

        _leftClickAction = actionMap.AddAction("LeftClick", binding: "<Mouse>/leftButton");
        // started fires on button press, so each click calls the handler once.
        _leftClickAction.started += ctx => HandleLeftMouseClick();

        _rightClickAction = actionMap.AddAction("RightClick", binding: "<Mouse>/rightButton");
        _rightClickAction.started += ctx => HandleRightMouseClick();
        Debug.Log($"Touchscreen active: {Touchscreen.current != null}");

        // Add a Touch Action
        _touchAction = actionMap.AddAction("Touch");
        // Tap and hold both listen on the primary touch, and HandleTouchInput reads
        // ctx.interaction to tell which one performed.
        _touchAction.AddBinding("<Touchscreen>/primaryTouch/tap").WithInteraction("tap(duration=0.5), hold(duration=1.0)");

        _touchAction.performed += ctx => HandleTouchInput(ctx);

        // Until the map is enabled, none of the callbacks above fire.
        actionMap.Enable();
    } 

    void Start()
    {
        if (_heroStats == null)
        {
            Debug.LogError("_heroStats is null!");
        }
               
        var heroProps = _heroStats.GetData();
        if (heroProps == null)
        {
            Debug.LogError("GetData() returned null!");
        }

        // The race id from the stats selects the character whose visual is spawned below as a
        // child of the hero.
        var heroCharacter = WorldProps.Instance.getHeroCharacterByRaceId(heroProps.race_id);

        // spawn base body
        var body = Instantiate(heroCharacter.GetVisual(), transform);
        characterVisual = body;
        
        // position hero to actual backend values
        transform.position = new Vector2(heroProps.x, heroProps.y);
        worldCamera = Camera.main;

        // If this object is missing, _objectsTilemap stays null and HandleInput no longer filters
        // out tilemap hits.
        var objectsTilemapGameobject = GameObject.Find("Hero Layer Y-sort");
        if (objectsTilemapGameobject != null)
        {
            _objectsTilemap = objectsTilemapGameobject.GetComponent<Tilemap>();
        }
        else
        {
            Debug.LogError("Objects Tilemap not found!");
        }

        // The base Start runs only after characterVisual and the position have been set.
        base.Start();
    }

    void Update()
    {
    }
    
    private void HandleLeftMouseClick()
    {
        var mouseScreenPosition = Mouse.current.position.ReadValue();
        Vector3 worldPosition = GetMouseWorldPosition(mouseScreenPosition);

        // Accepts clicks in a one-unit box on the hero's pivot, up to half a unit to either side
        // and from the pivot to one unit above it. For a hero at (3,4), a click at (3.2,4.6) mines
        // and (3.2,3.9) goes to HandleInput. The location check is evaluated only for clicks
        // inside the box; it loads the location it finds, and then mining is skipped.
        if (worldPosition.x >= transform.position.x - 0.5f &&
            worldPosition.x < transform.position.x + 0.5f &&
            worldPosition.y >= transform.position.y - 0.0f &&
            worldPosition.y < transform.position.y + 1.0f &&
            !checkForLocationFound())
        {
            mineOreAtHeroPosition(mouseScreenPosition);
        }
        else
        {
            // Reached for clicks outside the box, and for clicks inside it while the hero stands
            // on a location.
            HandleInput(mouseScreenPosition, worldPosition);
        }
    }

    private void HandleRightMouseClick()
    {
        var mouseScreenPosition = Mouse.current.position.ReadValue();

        // Block input if the pointer is over a UI object
        if (isPointerOverUIObject(mouseScreenPosition))
        {
            Debug.Log("PointerOverUIObject");
            return;
        }

        Vector3 worldPosition = GetMouseWorldPosition(mouseScreenPosition);
        var InputWorldPosition = new Vector2(worldPosition.x, worldPosition.y);

        // Check if the transform's x, y position matches the mouse position
        if (worldPosition.x >= transform.position.x - 0.5f &&
            worldPosition.x < transform.position.x + 0.5f &&
            worldPosition.y >= transform.position.y - 0f &&
            worldPosition.y < transform.position.y + 1f &&
            !checkForLocationFound())
        {
            mineOreAtHeroPosition(mouseScreenPosition);
        }
        else
        {
            // A zero direction turns the raycast into a point test that returns the collider under
            // the cursor.
            RaycastHit2D hit = Physics2D.Raycast(InputWorldPosition, Vector2.zero);

            if (hit.collider != null)
            {
                var hDynamic = hit.transform.gameObject.GetComponent<HeroDynamic>();
                if (hDynamic == null)
                {
                    Debug.Log("no HeroDynamic, ignoring...");
                    return;
                }

                // Only objects with HeroDynamic open the menu; any other hit returns early above.
                _actionMenu.Init(hDynamic.GetId(), hDynamic.GetText());
                UIHelper.Show(_actionMenuCanvasGroup);
            }
        }
    }

    private void HandleTouchInput(InputAction.CallbackContext ctx)
    {
        if (ctx.interaction is TapInteraction)
        {
            Debug.Log("Tap detected");
        }
        else if (ctx.interaction is HoldInteraction)
        {
            Debug.Log("Hold detected");
        }
        else
        {
            Debug.Log("Other interaction detected");
        }
        Debug.Log("HandleTouchInput");
        // The position comes from the primary touch instead of ctx. It then follows the same path
        // as a left click outside the hero box, so a touch never mines at the hero's position.
        var mouseScreenPosition = Touchscreen.current.primaryTouch.position.ReadValue();
        Debug.Log($"Touch Screen Position: {mouseScreenPosition}");
        Vector3 worldPosition = GetMouseWorldPosition(mouseScreenPosition);
        Debug.Log($"Mouse World Position: {worldPosition}");
        HandleInput(mouseScreenPosition, worldPosition);
    }

    private bool isPointerOverUIObject(Vector2 position)
    {
        // Create a PointerEventData with the current mouse position
        var pointerData = new PointerEventData(EventSystem.current)
        {
            position = position
        };

        // Raycast into the UI to check if the pointer is over any UI element
        var results = new List<RaycastResult>();
        // Collects every UI element under the point from all raycasters of the current
        // EventSystem.
        EventSystem.current.RaycastAll(pointerData, results);

        // Log the first UI element hit
        foreach (var result in results)
        {
            // ignore text 
            if (result.gameObject.GetComponent<TextMeshProUGUI>() != null)
            {
                // Text elements are skipped, so text alone does not block world input; the first
                // hit that is not text counts.
                continue;
            }
            Debug.Log("Hit UI: " + result.gameObject.name);
            return true;
        }

        return false; // No UI elements hit
    }

    private void HandleInput(Vector2 position, Vector2 worldPosition)
    {
        // Detection should run only on main camera
        // If the mouse is over a UI object, ignore the input
        if (isPointerOverUIObject(position))
        {
            Debug.Log("PointerOverUIObject");
            return;
        }

        // Health is checked before stamina, so a hero lacking both sees the wounded warning.
        if (!_heroStats.HasHealth())
        {
            UIManager.Instance.ShowWarningBubble("Too wounded to move.");
            return;
        }

        if (!_heroStats.HasStamina())
        {
            UIManager.Instance.ShowWarningBubble("Too weak to move.");
            return;
        }

        RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPosition.x, worldPosition.y), Vector2.zero);

        if (hit.collider != null)
        {
            var hitTilemap = hit.transform.GetComponent<Tilemap>();
            if (hitTilemap != null && hitTilemap == _objectsTilemap)
            {
                // If the hit object is the ObjectsTilemap, ignore it
                return;
            }

            // Ore under the hero takes priority over an adjacent NPC and over movement.
            if (heroStandsOnOre(hit.transform))
            {
                Debug.Log("I AM STANDING ON: " + hit.transform.gameObject.name);
                mineOre(hit.transform.gameObject);
                return;
            }

            var NPCposition = NPCIsNextToHero(hit.transform);

            // An empty string means the hit was not an adjacent NPC; otherwise the side is used to
            // face the NPC and fight it.
            if (NPCposition != "")
            {
                Debug.Log("I AM NEXT TO: " + hit.transform.gameObject.name + " (NPC is on the " + NPCposition + ")");
                _currentlyFoughtNPC = hit.transform.gameObject;
                fightNPC(NPCposition);
                return;
            }
        }

        // Reached when nothing was hit, or when the hit was neither ore under the hero nor an
        // adjacent NPC.
        startHeroMovement(worldPosition);
    }

    void startHeroMovement(Vector2 worldPosition)
    {
        // The corners of the camera view in world units set the pathfinding bounds, so paths stay
        // within tiles that are visible now; the finder is rebuilt on every move.
        var bottomLeftCorner = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 1));
        var topRightCorner = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, 1));

        // Mathf.FloorToInt to double-ensure it works with minus worldPoint numers
        pathFinder = new PathFinder(Mathf.FloorToInt(bottomLeftCorner.x), Mathf.FloorToInt(bottomLeftCorner.y),
                                    Mathf.FloorToInt(topRightCorner.x), Mathf.FloorToInt(topRightCorner.y));

        GetXY(worldPosition, out int x, out int y);
        setPath(pathFinder, x, y);
    }

    public void GetXY(Vector2 worldPosition, out int x, out int y)
    {
        // Adding 0.5 and then flooring rounds to the nearest tile, with halves going up: 2.4
        // becomes 2, 2.5 becomes 3 and -0.6 becomes -1.
        x = Mathf.FloorToInt(worldPosition.x + 0.5f);
        y = Mathf.FloorToInt(worldPosition.y + 0.5f);
    }

    private static Vector3 GetMouseWorldPosition(Vector2 position)
    {
        Vector3 worldPosition = GetMouseWorldPositionWithZ(position);
        worldPosition.z = 0; // because the player and everything has z 0, we need to also have mouse z as 0
        return worldPosition;
    }

    private static Vector3 GetMouseWorldPositionWithZ(Vector3 screenPosition)
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
        return worldPosition;
    }

    protected override bool checkForLocationFound()
    {
        // Children match only on exact float equality with the hero's x and y, so the hero must
        // sit exactly on a location's coordinates.
        GameObject locationsWrapper = GameObject.FindWithTag("LocationsWrapper");

        foreach (Transform child in locationsWrapper.transform)
        {
            if (child.gameObject.activeInHierarchy == true && child.position.x == transform.position.x && child.position.y == transform.position.y)
            {
                var currentLocation = child.gameObject.GetComponent<Location>();

                if (currentLocation.type == LocationType.Shop)
                {
                    // The shop flag is set only for shop locations and cleared only when no
                    // location matches, so reaching a non-shop location leaves the flag unchanged.
                    _heroStats.SetHeroIsInShop(true);
                }
                currentLocation.loadLocation();

                return true;
            }
        }
        _heroStats.SetHeroIsInShop(false);
        return false;
    }

    protected override bool persistPlayerPosition()
    {
        // If the player doesnt have enough resources we stop the movement
        if (!_heroStats.HasStamina() || !_heroStats.HasHealth())
        {
            return false;
        }

        // The int cast truncates toward zero, so 3.9 becomes 3 and -0.5 becomes 0.
        var x = (int)transform.position.x;
        var y = (int)transform.position.y;

        // Decrease hero resources FIRST
        _heroStats.incrementNumericStat("stamina", -1);
        _heroStats.SetPosition(x, y);

        // The server hears of the step only after stamina and the stored position are updated
        // locally.
        _webSockets.updateHeroPosition(x, y);
        return true;
    }

    private string NPCIsNextToHero(Transform hitTransform)
    {
        if (!hitTransform.gameObject.GetComponent<NPCdynamic>())
        {
            return "";
        }

        var x = (int)hitTransform.position.x;
        var y = (int)hitTransform.position.y;

        // The NPC is on the right when its x minus one equals the hero's x. An NPC at (5,2) next
        // to a hero at (4,2) gives "right"; NPCs above, below or diagonal give "".
        if ((x - 1 == transform.position.x) && (y == transform.position.y))
        {
            return "right";
        }

        if ((x + 1 == transform.position.x) && (y == transform.position.y))
        {
            return "left";
        }

        return "";
    }

    private void fightNPC(string NPCposition)
    {
        // The sprite is flipped for an NPC on the left and unflipped for one on the right.
        spriteRenderer.flipX = !(NPCposition == "right");

        animator.CrossFade("Attacking", 0f);

        // Fight receives true when the NPC stands on the hero's right.
        _currentlyFoughtNPC.GetComponent<NPCdynamic>().Fight(NPCposition == "right");

        // sfx
        var usedWeapon = HeroEquipment.Instance.GetWeaponUsed();
        // A sound plays only when a weapon is equipped and that weapon has a sound.
        if (usedWeapon != null)
        {
            var weaponSound = usedWeapon.GetSound();
            if (weaponSound != null)
            {
                weaponSound.Play(this.transform);
            }
        }
        _NPCCtrl.fight(_currentlyFoughtNPC);
    }

    private bool heroStandsOnOre(Transform hitTransform)
    {
        if (!hitTransform.gameObject.GetComponent<Ore>())
        {
            return false;
        }

        var x = (int)hitTransform.position.x;
        var y = (int)hitTransform.position.y;

        // The ore's coordinates are truncated, but the hero's are compared as floats, so the hero
        // must be exactly on whole-number coordinates.
        if ((x == transform.position.x) && (y == transform.position.y))
        {
            return true;
        }

        return false;
    }

    private void mineOre(GameObject minedOre)
    {
        animator.CrossFade("Attacking", 0f);
        _mineCtrl.MineOre(minedOre);
    }

    private void mineOreAtHeroPosition(Vector2 mouseScreenPosition)
    {
        if (isPointerOverUIObject(mouseScreenPosition))
        {
            Debug.Log("PointerOverUIObject");
            return;
        }
        
        animator.CrossFade("Attacking", 0f);
        // Mines at the hero's own position instead of at a hit object; this is used for clicks on
        // the hero.
        _mineCtrl.MineOreAtHeroPosition(transform.position);
    }

    void OnDestroy()
    {
        // Unsubscribe from input events
        if (_leftClickAction != null)
        {
            _leftClickAction.started -= ctx => HandleLeftMouseClick();
        }

        if (_rightClickAction != null)
        {
            _rightClickAction.started -= ctx => HandleRightMouseClick();
        }

        if (_touchAction != null)
        {
            _touchAction.performed -= ctx => HandleTouchInput(ctx);
        }
        
        // Dispose input actions
        _leftClickAction?.Dispose();
        _rightClickAction?.Dispose();
        _touchAction?.Dispose();

        // Disable input action map
        _actionMap?.Disable();
    }

    protected override void walkingSoundStart()
    {
        // The isPlaying guard keeps repeated calls during a walk from restarting the clip.
        if (!_heroAudioPlayer.isPlaying)
        {
            _heroAudioPlayer.Play();
        }
    }

    protected override void walkingSoundStop()
    {
        _heroAudioPlayer.Stop();
    }
}
