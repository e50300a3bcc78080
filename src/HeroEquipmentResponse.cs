/*
 * Equipment reply: a success flag, an error value and a list of items with ids, type and
 * durability.
 */
using System.Collections.Generic;

public class HeroEquipmentItem
{
    public string item_id { get; set; }
    public int hero_item_id { get; set; }
    public int type_id { get; set; }
    public int durability { get; set; }
}

public class HeroEquipmentResponse
{
    public bool success { get; set; }
    public object errorMessage { get; set; }
    public List<HeroEquipmentItem> data { get; set; }
}
