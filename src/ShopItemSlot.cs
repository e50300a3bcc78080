/*
 * Shows one shop offer and buys a single unit of it when its button is clicked. loadItemData must
 * be called with a ShopItem before any click, because the purchase reads that ShopItem's item and
 * price. The purchase is a POST to the game API. On success the gold and baggage counters are
 * adjusted locally, the hero's inventory is reloaded and an info bubble is shown; otherwise a
 * warning bubble shows the server's error message.
 */
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSlot : MonoBehaviour
{
    public ShopItem shopItem;

    public TextMeshProUGUI text;
    public Image image;
    public Button itemButton;

    RequestHelper currentRequest;

    void Start()
    {
        Button btn = itemButton.GetComponent<Button>();
        // The listener is added once, in Start, so itemButton must be set before Start runs.
        btn.onClick.AddListener(buyItem);
    }

    public void loadItemData(ShopItem shopItem)
    {
        this.shopItem = shopItem;
        image.GetComponent<Image>().sprite = shopItem.item.image;
        this.text.GetComponent<TextMeshProUGUI>().text = shopItem.price.ToString();
    }

    public void buyItem()
    {
        Debug.Log("buying " + shopItem.item.guid + ", price=" + shopItem.price.ToString());

        currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/baggage/purchase",
            Params = new System.Collections.Generic.Dictionary<string, string> {
                { "item_id", shopItem.item.guid.ToString() },
                { "quantity", "1" }
            },
            EnableDebug = true
        };
        RestClient.Post(currentRequest)
            .Then(res =>
            {
                Debug.Log(res.Text);
                PurchaseItemResponse purchaseItemResponse = PurchaseItemResponse.CreateFromJSON(res.Text);
                if (purchaseItemResponse.success) {
                    // Gold is lowered by the locally known price, not by a value from the reply,
                    // and baggage_taken rises by one to match the fixed quantity of 1 that was
                    // sent.
                    HeroStats.Instance.DecreaseGold(shopItem.price);
                    HeroStats.Instance.incrementNumericStat("baggage_taken", 1);
                    UIManager.Instance.ShowInfoBubble("Purchased " + shopItem.item.name + "...");
                    HeroInventory.Instance.ReLoadHeroInventory();
                }
                else
                {
                    Debug.Log("Not Purchased. Error: " + purchaseItemResponse.error_message);
                    UIManager.Instance.ShowWarningBubble("Couldn't purchase " + shopItem.item.name + "...\nError: " + purchaseItemResponse.error_message);
                }
                RestClient.ClearDefaultParams();
            })
            .Catch(err => {
                Debug.Log(err.Message);
            });
    }
}
