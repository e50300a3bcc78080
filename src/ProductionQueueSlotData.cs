/*
 * Holds a produced item and its ready time, both set once by the constructor.
 */
using UnityEngine;

public class ProductionQueueSlotData
{
    private int _readyInSeconds;
    private ItemSO _producedItem;

    public ProductionQueueSlotData(ItemSO producedItem, int readyInSeconds)
    {
        _producedItem = producedItem;
        _readyInSeconds = readyInSeconds;
    }
}
