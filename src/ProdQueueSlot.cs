/*
 * Shows one production queue entry with its item, quantity and a countdown that ProdQueue lowers
 * once per second. Once the count reaches zero, the slot turns green and becomes clickable. A
 * click posts a collect request. On success the slot destroys itself and raises OnItemCollected
 * with the hero item and quantity from the server.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProdQueueSlot : MonoBehaviour
{
    public event Action<ProdQueueSlot, ItemSO, HeroItem, int> OnItemCollected;

    [SerializeField] private Image producedImage;
    [SerializeField] private TextMeshProUGUI name;
    [SerializeField] private TextMeshProUGUI status;
    [SerializeField] private Image quantityBg;
    [SerializeField] private TextMeshProUGUI quantityText;
    private ItemSO _producedItem;
    private ProdQueueItem _prodQueueItem;
    /// <summary>
    /// _prodStarted gates Update until Initialize has run; _prodEnded makes the ready-state setup
    /// happen once.
    /// </summary>
    private bool _prodStarted;
    private bool _prodEnded;

    private int _secondsRemaining;

    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
    }

    public void Initialize(ItemSO itemSO, ProdQueueItem prodQueueItem)
    {
        _prodStarted = true;
        _producedItem = itemSO;
        _prodQueueItem = prodQueueItem;
        producedImage.sprite = itemSO.image;
        name.text = itemSO.name;
        quantityText.text = prodQueueItem.quantity.ToString();
        // Example: ready_in_seconds 3 shows 3s, 2s and 1s over three ticks, then Ready!; a value
        // of zero or less is ready on the first Update.
        _secondsRemaining = prodQueueItem.ready_in_seconds;
    }

    private void Update()
    {
        if (!_prodStarted) { return; }

        if (_secondsRemaining > 0)
        {
            status.text = _secondsRemaining.ToString() + "s";
        }
        else
        {
            status.text = "Ready!";
            // Without this flag the click listener would be added again every frame.
            if (!_prodEnded)
            {
                transform.GetComponent<Image>().color = new Color32(0, 255, 0, 255);
                _button.onClick.AddListener(collectItem);
                _prodEnded = true;
            }
        }
    }

    private void collectItem()
    {
        Debug.Log("collecting " + _producedItem.guid + ", _prodQueueItem.id=" + _prodQueueItem.id);
        RequestHelper request = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/production/collect-produced",
            Params = new Dictionary<string, string> {
                { "produced_item_id", _prodQueueItem.id.ToString() }
            },
            EnableDebug = true
        };

        RestClient.Post(request)
        .Then(res =>
        {
            Debug.Log(res.Text);
            CollectProducedResponse collectProducedResponse = JsonConvert.DeserializeObject<CollectProducedResponse>(res.Text);
            if (collectProducedResponse.success)
            {
                // On failure the listener stays attached, so another click sends the request
                // again.
                _button.onClick.RemoveListener(collectItem);
                Destroy(transform.gameObject);
                // Destroy is deferred, so this slot is still valid for the listeners during the
                // event.
                OnItemCollected?.Invoke(this, _producedItem, collectProducedResponse.heroItem, collectProducedResponse.quantity);
            }
            else
            {
                Debug.Log("Not collected. Error: " + collectProducedResponse.message);
            }
            RestClient.ClearDefaultParams();
        })
        .Catch(err =>
        {
            Debug.Log(err.Message);
        });
    }

    public void DecreaseTimeRemainingByOneSecond()
    {
        _secondsRemaining -= 1;
    }
}
