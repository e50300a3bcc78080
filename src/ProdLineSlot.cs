/*
 * Shows one production line as a draggable card with its produced item, up to three ingredients,
 * the produced quantity and a required-level note. Loading the line data decides whether
 * production is possible. If it is not, the card is dimmed and every pointer handler returns
 * early. Dragging moves a copy of the card with the mouse. Releasing it over an object tagged
 * ProdQueue passes this card, not the copy, to dragEndedCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;

public class ProdLineSlot : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public delegate void DragEndedDelegate(ProdLineSlot prodLine);
    /// <summary>
    /// ProdQueue sets this with plain assignment, so the card reports to one listener at a time.
    /// </summary>
    public DragEndedDelegate dragEndedCallback;
    /// <summary>
    /// Set only by loadProductionLineData and null until then.
    /// </summary>
    public ProductionLineSO prodLine { get; private set; }
    [SerializeField] private ProdLineIngredient prodLineIngredientPrefab;
    [SerializeField] private Image producedImage;
    [SerializeField] private Transform ingredient1Wrapper;
    [SerializeField] private Transform ingredient2Wrapper;
    [SerializeField] private Transform ingredient3Wrapper;
    [SerializeField] private TextMeshProUGUI reqLvl;
    [SerializeField] private Image quantityBg;
    [SerializeField] private TextMeshProUGUI quantityText;

    private ProdLineSlot _dragged;
    private CanvasGroup _canvasGroup;
    /// <summary>
    /// Starts true and, in this class, only ever turns false, when an ingredient loader returns
    /// false.
    /// </summary>
    private bool _productionPossible = true;
    private const string PROD_QUEUE_TAG = "ProdQueue";

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_productionPossible) { return; }

        // A copy of the whole card is made under the transform four levels above it; the card
        // itself never moves.
        _dragged = Instantiate(this, transform.parent.parent.parent.parent);
        _dragged.transform.position = Mouse.current.position.ReadValue();
        // With the copy no longer a raycast target, the pointer-up raycast reports what lies under
        // it, such as the queue, instead of the copy.
        _dragged.GetComponent<Image>().raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!_productionPossible) { return; }

        // OnDrag follows OnPointerDown for the same pointer, so _dragged has been set whenever
        // production is possible.
        _dragged.transform.position = Mouse.current.position.ReadValue();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!_productionPossible) { return; }

        // The copy is removed before the drop test; Destroy is deferred to the end of the frame,
        // and the raycast result has already been taken by the event system.
        if (_dragged != null) { Destroy(_dragged.gameObject); }

        // Dropping over nothing gives a null GameObject, which ?? turns into false, so no callback
        // runs.
        if (eventData.pointerCurrentRaycast.gameObject?.CompareTag(PROD_QUEUE_TAG) ?? false)
        {
            Debug.Log("dragEndedCallback called");
            // The original card is passed so the listener can read its prodLine.
            dragEndedCallback?.Invoke(this);
        }
    }
    void Start()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Each non-null ingredient gets its own ingredient view under its wrapper. Each view's loader
    /// returns a bool, and a false from any one of them marks production impossible. For example,
    /// if ingredient1 loads true and ingredient2 loads false, the card ends up dimmed and not
    /// draggable.
    /// </summary>
    public void loadProductionLineData(ProductionLineSO prodLine, int heroOccupationLevel)
    {
        this.prodLine = prodLine;
        producedImage.sprite = prodLine.produced.image;
        if (prodLine.ingredient1 != null && !Instantiate(prodLineIngredientPrefab, ingredient1Wrapper).loadProductionLineIngedientData(prodLine.ingredient1, prodLine.ingredient1Quantity))
        {
            _productionPossible = false;
        }
        if (prodLine.ingredient2 != null && !Instantiate(prodLineIngredientPrefab, ingredient2Wrapper).loadProductionLineIngedientData(prodLine.ingredient2, prodLine.ingredient2Quantity))
        {
            _productionPossible = false;
        }
        if (prodLine.ingredient3 != null && !Instantiate(prodLineIngredientPrefab, ingredient3Wrapper).loadProductionLineIngedientData(prodLine.ingredient3, prodLine.ingredient3Quantity))
        {
            _productionPossible = false;
        }
        // The requirement text is written only when the hero's level is below it; otherwise reqLvl
        // keeps whatever text it already has.
        if (prodLine.requiredOccupationLevel > heroOccupationLevel)
        {
            reqLvl.text = "Req Lvl: " + prodLine.requiredOccupationLevel;
        }
        quantityText.text = prodLine.producedQuantity.ToString();
        setSlotDraggableAttribute();
    }

    /// <summary>
    /// Only dims the card. Dragging is blocked by the _productionPossible checks in the pointer
    /// handlers, not by the CanvasGroup.
    /// </summary>
    private void setSlotDraggableAttribute()
    {
        if (!_productionPossible)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0.5f;
        }
    }
}
