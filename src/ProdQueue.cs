/*
 * Runs the production queue panel as six children, each either a production slot or an empty
 * placeholder. Initialize rebuilds the children from server data and starts a one-second tick that
 * counts every slot down. Line cards registered through AddProdLineSlot call OnProdStart when
 * dropped here. That posts a start request, removes the used ingredients from the inventory, swaps
 * a placeholder for the new slot and raises OnProductionStarted. Collected slots are replaced by
 * placeholders, and their item is added to the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Proyecto26;
using Newtonsoft.Json;


public class ProdQueue : MonoBehaviour
{
    [SerializeField] private ProdQueueSlot _prodQueueSlotPrefab;
    [SerializeField] private GameObject _prodQueueEmptySlotPrefab;
    public delegate void ProductionStarted(ProdStartResponse prodStartResponse, int expGained);
    /// <summary>
    /// Static, so listeners subscribe without a reference to this queue; expGained is the line's
    /// occupation experience.
    /// </summary>
    public static event ProductionStarted OnProductionStarted;

    private WorldProps _worldProps;
    private HeroInventory _heroInventory;
    private List<ProdLineSlot> _prodLineSlots;
    /// <summary>
    /// Only live production slots are kept here; placeholders are tracked only through the child
    /// count and _freeSlots.
    /// </summary>
    private List<ProdQueueSlot> _productionQueueSlots;
    private int _totalSlots;
    /// <summary>
    /// _freeSlots plus the number of production slots is meant to equal _totalSlots and to match
    /// the number of placeholders created.
    /// </summary>
    private int _freeSlots;

    private void Awake()
    {
        _worldProps = WorldProps.Instance;
        _heroInventory = HeroInventory.Instance;

        _prodLineSlots = new List<ProdLineSlot>();
        _productionQueueSlots = new List<ProdQueueSlot>();
    }

    public void Initialize(List<ProdQueueItem> productionQueue)
    {
        // Destroyed children disappear only at frame end, so old and new children coexist until
        // then.
        ClearQueue();

        _totalSlots = 6;
        _freeSlots = _totalSlots;
        foreach (ProdQueueItem prodQueueItem in productionQueue)
        {
            initializeSlot(prodQueueItem);
        }
        // Placeholders fill what initializeSlot left. For example, two known queue items leave
        // _freeSlots at 4, giving two slots then four placeholders, six children in all.
        for (int i = 0; i < _freeSlots; i++)
        {
            Instantiate(_prodQueueEmptySlotPrefab, transform);
        }
        // The loop never ends on its own; it stops only when this component's coroutines stop,
        // such as when its object is disabled or destroyed.
        StartCoroutine(UpdateQueueCoroutine());
    }

    private IEnumerator UpdateQueueCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            UpdateQueue();
        }
    }

    /// <summary>
    /// Slots only keep the count here; each slot's Update turns it into its status text.
    /// </summary>
    private void UpdateQueue()
    {
        foreach (ProdQueueSlot productionQueueSlot in _productionQueueSlots)
        {
            productionQueueSlot.DecreaseTimeRemainingByOneSecond();
        }
    }

    private ProdQueueSlot initializeSlot(ProdQueueItem prodQueueItem)
    {
        // Items WorldProps doesn't know are skipped and return null, leaving _freeSlots unchanged
        // so a placeholder takes their place.
        ItemSO item = _worldProps.getItemById(prodQueueItem.item_id);
        if (item != null)
        {
            ProdQueueSlot newSlot = Instantiate(_prodQueueSlotPrefab, transform);
            newSlot.Initialize(item, prodQueueItem);
            // The slot raises this only after a successful collect request.
            newSlot.OnItemCollected += HandleCollected;
            _freeSlots--;
            _productionQueueSlots.Add(newSlot);
            return newSlot;
        }
        return null;
    }

    /// <summary>
    /// The slot has already called Destroy on itself; the new placeholder is added as the last
    /// child, after any remaining slots.
    /// </summary>
    private void HandleCollected(ProdQueueSlot prodQueueSlot, ItemSO item, HeroItem heroItem, int quantity)
    {
        _productionQueueSlots.Remove(prodQueueSlot);
        _freeSlots++;
        Instantiate(_prodQueueEmptySlotPrefab, transform);
        Debug.Log("collected: " + item.guid + " x" + quantity);

        _heroInventory.amendHeroInventoryByHeroItem(heroItem, quantity);
    }

    public void ClearQueue()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void AddProdLineSlot(ProdLineSlot prodLineSlot)
    {
        _prodLineSlots.Add(prodLineSlot);
        // Plain assignment replaces any earlier callback on the card, so it reports only to this
        // queue.
        prodLineSlot.dragEndedCallback = new ProdLineSlot.DragEndedDelegate(OnProdStart);
    }

    private void OnProdStart(ProdLineSlot prodLineSlot)
    {
        Debug.Log("Prod start, item GUID: " + prodLineSlot.prodLine.produced.guid);
        RequestHelper request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/production/start-production",
            Params = new Dictionary<string, string> {
                { "item_id", prodLineSlot.prodLine.produced.guid }
            },
            EnableDebug = true
        };

        RestClient.Post(request)
        .Then(res =>
        {
            Debug.Log(res.Text);
            ProdStartResponse prodStartResponse = JsonConvert.DeserializeObject<ProdStartResponse>(res.Text);
            // On failure the server message is shown to the player and no inventory, slot or
            // experience change is made.
            if (prodStartResponse.success)
            {
                Debug.Log("Prod started OK.");

                // decrement ingredients
                _heroInventory.amendHeroInventoryByItemId(prodLineSlot.prodLine.ingredient1.guid, -1 * prodLineSlot.prodLine.ingredient1Quantity);
                // The second and third ingredients are subtracted only when their quantity is
                // positive, while the first is always subtracted.
                if (prodLineSlot.prodLine.ingredient2Quantity > 0)
                {
                    _heroInventory.amendHeroInventoryByItemId(prodLineSlot.prodLine.ingredient2.guid, -1 * prodLineSlot.prodLine.ingredient2Quantity);
                }
                if (prodLineSlot.prodLine.ingredient3Quantity > 0)
                {
                    _heroInventory.amendHeroInventoryByItemId(prodLineSlot.prodLine.ingredient3.guid, -1 * prodLineSlot.prodLine.ingredient3Quantity);
                }
                // initialize the new production queue item; an item WorldProps doesn't know gets
                // no slot, and its placeholder stays, as in Initialize
                ProdQueueSlot newSlot = initializeSlot(prodStartResponse.producedItem);
                Debug.Log("_totalSlots: " + _totalSlots);
                Debug.Log("_freeSlots: " + _freeSlots);
                if (newSlot != null)
                {
                    // Removes the last placeholder to make room. Destroy is deferred, so that
                    // child is still counted until the frame ends.
                    Destroy(transform.GetChild(_totalSlots - 1).gameObject);
                    // Places the new slot right after the older ones. Example: with two slots and
                    // four placeholders, the new slot is appended as child 6 and _freeSlots drops
                    // to 3. Child 5, the last placeholder, is destroyed, and the new slot moves to
                    // index 6 - 3 - 1 = 2.
                    newSlot.transform.SetSiblingIndex(_totalSlots - _freeSlots - 1);
                }

                Debug.Log("Adding occupation EXP: " + prodLineSlot.prodLine.occupationExp);
                // ProductionCtrl listens to this to update the tool count, occupation experience
                // and level.
                OnProductionStarted.Invoke(prodStartResponse, prodLineSlot.prodLine.occupationExp);

                Debug.Log("Adding hero EXP: " + prodLineSlot.prodLine.heroExp);
                HeroStats.Instance.AddExp(prodLineSlot.prodLine.heroExp);
            }
            else
            {
                Debug.Log("Prod not started. Error: " + prodStartResponse.message);
                UIManager.Instance.ShowInfoBubble(prodStartResponse.message);
            }
            // Runs after a parsed response of either kind, but not when the request fails into
            // Catch.
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }
}
