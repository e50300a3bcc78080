/*
 * Shows a scrolling window of the pre-rendered minimap texture centred on the player, and places a
 * hero marker plus one marker per special location on top of it. Start skips all setup when the
 * hero is in a mining location. Otherwise it gathers locations and the tooltip manager, and a
 * coroutine waits for MinimapGenerator's captured texture before copying its capture size and
 * camera position and creating the markers. After that, Update moves the UV window each frame and
 * repositions every marker from world positions converted to 0..1 coordinates of the capture area.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MinimapController : MonoBehaviour
{
    public float minimapSize = 65f;

    [SerializeField]
    private RawImage minimapImage;

    [SerializeField]
    private Transform player;

    [SerializeField]
    private Transform minimap;
    private float viewportSizeX;
    private float viewportSizeY;
    private float minimapWidth;
    private float minimapHeight;
    private float scaleFactor;
    private Rect uvRect;

    private MinimapGenerator minimapGenerator;
    private Vector2 minimapCaptureSize;
    private Vector2 minimapCameraPosition;

    [SerializeField]
    private GameObject heroMarkerPrefab;

    [SerializeField]
    private GameObject markerPrefab;

    [SerializeField]
    private GameObject tooltipPrefab;

    [SerializeField]
    private Transform locationMarkers;
    private Transform specialLocationsWrapper;
    private Transform[] specialLocations;
    /// <summary>
    /// Parallel to specialLocations: markers[i] tracks specialLocations[i], so both must keep the
    /// same order and length.
    /// </summary>
    private List<GameObject> markers;
    private GameObject heroMarker;
    private MinimapTooltipManager tooltipManager;


    /// <summary>
    /// Set once in Start; when true, no minimap setup happens and Update does nothing.
    /// </summary>
    private bool _heroIsInMiningLocation = false;

    private void Awake()
    {
        Camera minimapCamera = gameObject.GetComponent<Camera>();
    }

    private void Start()
    {
        if (WorldProps.Instance.heroIsInMiningLocation()) {
            _heroIsInMiningLocation = true;
            return;
        }

        // The generator is looked up on this same GameObject; its texture is only produced in its
        // own Start, hence the wait below.
        minimapGenerator = GetComponent<MinimapGenerator>();
        getMinimapDimentions();
        specialLocations = findSpecialLocationsToAddMarkerFor();

        markers = new List<GameObject>();

        tooltipManager = FindObjectOfType<MinimapTooltipManager>();
        if (tooltipManager == null)
        {
            Debug.LogError("TooltipManager not found in the scene!");
        }

        StartCoroutine(WaitForTexture());
    }

    private void getMinimapDimentions()
    {
        RectTransform rt = minimap.GetComponent<RectTransform>();
        minimapWidth = rt.rect.width * minimap.lossyScale.x;
        minimapHeight = rt.rect.height * minimap.lossyScale.y;
    }

    private Transform[] findSpecialLocationsToAddMarkerFor()
    {
        // FindWithTag returns null when no object has the tag, and .transform then throws, so the
        // scene needs an object tagged LocationsWrapper.
        specialLocationsWrapper = GameObject.FindWithTag("LocationsWrapper").transform;
        List<Transform> specialLocations = new List<Transform>();

        for (int i = 0; i < specialLocationsWrapper.childCount; i++)
        {
            Transform child = specialLocationsWrapper.GetChild(i);
            // Keeps children that carry at least one MonoBehaviour and no LocationPlaceholder;
            // bare transforms and placeholders get no marker.
            if (child.GetComponents<MonoBehaviour>().Length != 0 && child.GetComponent<LocationPlaceholder>() == null)
            {
                specialLocations.Add(child);
            }
        }

        return specialLocations.ToArray();
    }

    IEnumerator WaitForTexture()
    {
        // Polls once per frame because the order in which this Start and the generator's Start run
        // is not fixed.
        while (minimapGenerator.GetCapturedTexture() == null)
        {
            yield return null; // Wait until the image is available
        }

        Texture2D capturedTexture = minimapGenerator.GetCapturedTexture();
        minimapImage.texture = capturedTexture;

        // Get minimap capture size from the generator
        minimapCaptureSize = minimapGenerator.GetMinimapCaptureSize();
        minimapCameraPosition = minimapGenerator.GetMinimapCameraPosition();
        

        // Initialize UV rect
        uvRect = minimapImage.uvRect;
        // Together with the 1200 multiplier used for markers, one full UV unit of offset becomes
        // 960 local units of marker movement.
        scaleFactor = 0.8f;
        calculateUVRect();

        // Markers are created last; the non-null heroMarker this produces is what lets Update
        // start working.
        CreateMinimapMarkers();
    }

    private void Update()
    {
        if (_heroIsInMiningLocation) {
            return; //this should not be executed while in a mining location
        }
        // The markers come with the captured texture, which may arrive after the first frames.
        if (heroMarker == null) {
            return;
        }

        calculateUVRect();
        updateMinimapLocationsMarkers();
        updateMinimapHeroMarker();
    }

    private void calculateUVRect()
    {
        Vector3 playerPos = player.position;

        // World to capture UV: shifting by the camera position and half the capture size puts the
        // capture's lower-left corner at 0. For example, a capture 100 wide, camera x 0 and player
        // x 10 give (10 + 50) / 100 = 0.6.
        float playerPosX = (playerPos.x - minimapCameraPosition.x + minimapCaptureSize.x / 2) / minimapCaptureSize.x;
        float playerPosY = (playerPos.y - minimapCameraPosition.y + minimapCaptureSize.y / 2) / minimapCaptureSize.y;

        // Window size as a fraction of the capture; minimapSize 65 over a 100-unit capture gives
        // 0.65.
        viewportSizeX = minimapSize / minimapCaptureSize.x;
        viewportSizeY = minimapSize / minimapCaptureSize.y;

        // The window stays inside the capture, near its edges too.
        uvRect.x = Mathf.Clamp(playerPosX - viewportSizeX / 2f, 0f, 1f - viewportSizeX);
        // With player y -20 in the same 100-unit capture, 0.3 - 0.325 = -0.025 clamps to 0,
        // pinning the window to the bottom edge while the hero marker moves off-centre.
        uvRect.y = Mathf.Clamp(playerPosY - viewportSizeY / 2f, 0f, 1f - viewportSizeY);

        uvRect.width = viewportSizeX;
        uvRect.height = viewportSizeY;

        // Rect is a struct, so the edited copy must be assigned back for the RawImage to show the
        // new window.
        minimapImage.uvRect = uvRect;
    }

    private void CreateMinimapMarkers()
    {
        heroMarker = Instantiate(heroMarkerPrefab, locationMarkers);
        heroMarker.name = "Hero Marker";

        foreach (Transform specialLocation in specialLocations)
        {
            GameObject instanceMarker = Instantiate(markerPrefab, locationMarkers);
            instanceMarker.name = specialLocation.name + " Marker";
            markers.Add(instanceMarker);
        
            GameObject instanceTooltip = Instantiate(tooltipPrefab, instanceMarker.transform);
            instanceTooltip.name = specialLocation.name + " Marker Tooltip";
            instanceTooltip.SetActive(false);
            // true: the tooltip was just deactivated, and the search skips inactive objects otherwise.
            instanceTooltip.GetComponentInChildren<TMP_Text>(true).text = specialLocation.name;

            attachEventTriggersToShowHideTooltip(instanceMarker);
        }
    }

    private void attachEventTriggersToShowHideTooltip(GameObject marker)
    {
        // Without a tooltip manager the markers still appear but react to no pointer events.
        if (tooltipManager == null) return;

        EventTrigger eventTrigger = marker.GetComponent<EventTrigger>();

        // Add an EventTrigger component if it doesn't already exist
        if (eventTrigger == null)
        {
            eventTrigger = marker.AddComponent<EventTrigger>();
        }

        // Instantiate appends the tooltip after any children the marker prefab already has, so
        // index 0 is the tooltip only while that prefab has none.
        GameObject tooltip = marker.transform.GetChild(0).gameObject; // Assumes Tooltip is a child of the instance

        // Add pointer enter event
        EventTrigger.Entry pointerEnter = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerEnter
        };
        // Each lambda captures this marker's own tooltip, so hovering a marker shows its own
        // location's name.
        pointerEnter.callback.AddListener((data) => tooltipManager.ShowTooltip(tooltip));
        eventTrigger.triggers.Add(pointerEnter);

        // Add pointer exit event
        EventTrigger.Entry pointerExit = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerExit
        };
        pointerExit.callback.AddListener((data) => tooltipManager.HideTooltip(tooltip));
        eventTrigger.triggers.Add(pointerExit);
    }

    private void updateMinimapLocationsMarkers()
    {
        for (int i = 0; i < markers.Count; i++)
        {
            //Convert special location position relative to the minimap
            float locationPosX = (specialLocations[i].position.x - minimapCameraPosition.x + minimapCaptureSize.x / 2) / minimapCaptureSize.x;
            float locationPosY = (specialLocations[i].position.y - minimapCameraPosition.y + minimapCaptureSize.y / 2) / minimapCaptureSize.y;

            // Calculate the center of the world map (the middle of the screen)
            Vector2 minimapWorldCenter = new Vector2(uvRect.x + uvRect.width / 2f, uvRect.y + uvRect.height / 2f);

            // Belongs within the currently shown minimap?
            float minimapRadius = Mathf.Min(uvRect.width, uvRect.height) / 2f;
            // Visibility uses a circle of radius min(width, height) / 2 around the window centre,
            // for example 0.325 for a 0.65 window. Markers near the window's corners are therefore
            // hidden even though they lie inside it.
            float distanceFromMinimapCenter = Vector2.Distance(new Vector2(locationPosX, locationPosY), minimapWorldCenter);

            if (distanceFromMinimapCenter <= minimapRadius)
            {
                markers[i].SetActive(true);
            }
            else
            {
                markers[i].SetActive(false);
            }

            // Offset from the center of the shown UV area
            float markerLocalPosX = locationPosX - (uvRect.x + uvRect.width / 2);
            float markerLocalPosY = locationPosY - (uvRect.y + uvRect.height / 2);

            // For example, a location at UV x 0.7 with the window centre at 0.6 gives 0.1 * 1200 *
            // 0.8 = 96 local units right of centre.
            float markerLocalPosXFinal = markerLocalPosX * 1200f * scaleFactor;
            float markerLocalPosYFinal = markerLocalPosY * 1200f * scaleFactor;

            markers[i].transform.localPosition = new Vector2(markerLocalPosXFinal, markerLocalPosYFinal);
        }
    }

    private void updateMinimapHeroMarker()
    {
        //Convert hero's world position relative to the minimap
        Vector3 playerPos = player.position;
        float playerPosX = (playerPos.x - minimapCameraPosition.x + minimapCaptureSize.x / 2) / minimapCaptureSize.x;
        float playerPosY = (playerPos.y - minimapCameraPosition.y + minimapCaptureSize.y / 2) / minimapCaptureSize.y;

        // Offset from the center of the shown UV area
        float playerPosLocalX = playerPosX - (uvRect.x + uvRect.width / 2);
        float playerPosLocalY = playerPosY - (uvRect.y + uvRect.height / 2);

        // Uses the same mapping as the location markers; when the window is clamped at an edge,
        // the hero marker moves away from the centre instead of the map scrolling.
        float heroMarkerX = playerPosLocalX * 1200f * scaleFactor;
        float heroMarkerY = playerPosLocalY * 1200f * scaleFactor;
        heroMarker.transform.localPosition = new Vector2(heroMarkerX, heroMarkerY);
    }
}
