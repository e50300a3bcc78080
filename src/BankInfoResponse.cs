/*
 * Bank query reply: a success flag, error text, and gold and bank amounts.
 */
using UnityEngine;

public class BankInfoResponse
{
    public bool success { get; set; }
    public string errorMessage { get; set; }
    public int gold { get; set; }
    public int bank { get; set; }
}
