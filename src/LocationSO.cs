/*
 * Base for location assets, storing a description that GetDescription returns.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Locations/_Generic")]
public class LocationSO : BaseScriptableObject
{
    [SerializeField] protected string _description;
    
    public string GetDescription() => _description;
}
