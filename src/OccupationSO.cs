/*
 * Occupation asset naming the tool it uses, which GetTool returns.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Occupations")]
public class OccupationSO : BaseScriptableObject
{
    [SerializeField] private ToolSO _usedTool;

    public ToolSO GetTool() => _usedTool;
    
}
