/*
 * Shows one ingredient of a production line as its image and an owned / required count read from
 * HeroInventory.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProdLineIngredient : MonoBehaviour
{
    private ItemSO ingredient;

    [SerializeField]
    private Image image;

    [SerializeField]
    private TextMeshProUGUI text;

    /// <summary>
    /// shows owned / required quantity and colors the number blue if we've got enough
    /// </summary>
    public bool loadProductionLineIngedientData(ItemSO ingredient, int quantity)
    {
        this.ingredient = ingredient;
        int currentQuantity = HeroInventory.Instance.GetItemQuantityByItemId(ingredient.guid);
        
        image.sprite = ingredient.image;
        
        text.text = currentQuantity.ToString() + " / " + quantity.ToString();

        // Owning 3 of 5 required shows "3 / 5" and returns false without touching the color, so a
        // reused row keeps any earlier blue.
        if (currentQuantity >= quantity)
        {
            // blue
            text.overrideColorTags = true;
            text.color = new Color(0, 0, 255, 255);
            return true;
        }

        return false;
    }
}
