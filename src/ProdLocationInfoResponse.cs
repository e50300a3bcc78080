/*
 * Production location state: occupation experience, level and tool count, plus a queue of items
 * with id, ready time, quantity and seconds until ready.
 */
using System;
using System.Collections.Generic;
public class ProdLocationInfoResponse
{
    public int occupation_exp { get; set; }
    public int occupation_level { get; set; }
    public int tool_count { get; set; }
    public List<ProdQueueItem> production_queue { get; set; }
}

public class ProdQueueItem
{
    public int id { get; set; }
    public string item_id { get; set; }
    public DateTime ready_at { get; set; }
    public int quantity { get; set; }
    public int ready_in_seconds { get; set; }
}
