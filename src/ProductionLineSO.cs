/*
 * Recipe asset: it makes producedQuantity of one item from three ingredient item and quantity
 * slots. It needs a minimum occupation level and grants hero and occupation experience.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Production/Production Lines")]
public class ProductionLineSO : BaseScriptableObject
{
    public ItemSO produced;
    public int producedQuantity;
    public int requiredOccupationLevel;
    
    public ItemSO ingredient1;
    public int ingredient1Quantity;
    public ItemSO ingredient2;
    public int ingredient2Quantity;
    public ItemSO ingredient3;
    public int ingredient3Quantity;

    public int heroExp;
    public int occupationExp;
}
