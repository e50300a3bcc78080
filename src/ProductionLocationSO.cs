/*
 * Production location asset tied to an occupation, which chooses the production lines to offer for
 * an occupation level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(menuName = "Locations/Production Locations")]
public class ProductionLocationSO : LocationSO
{
    [SerializeField] private OccupationSO _occupation;
    [SerializeField] private ProductionLineSO[] availableProductionLines;

    public ProductionLineSO[] GetAllProductionLines()
    {
        return availableProductionLines;
    }

    public ProductionLineSO[] GetAvailableProductionLines(int level)
    {
        List<ProductionLineSO> lines = new List<ProductionLineSO>();
        
        
        // For a level of 1 or more, it keeps the lines that require 1 up to that level, one line
        // per produced item (the first in array order). It then adds the single line with the
        // lowest requirement above the level. Example with level 2: A(req 1, item X), B(req 2,
        // item Y), C(req 2, item Y), D(req 4), E(req 6) give A, B, D. Lines with a requirement of
        // 0 appear only in the other branch.
        if (level > 0)
        { 
            // Add lines that require specific level
            lines = availableProductionLines
                .Where(line => line.requiredOccupationLevel > 0 && line.requiredOccupationLevel <= level)
                .GroupBy(line => line.produced)
                .Select(group => group.FirstOrDefault(line => line.requiredOccupationLevel > 0) ?? group.First())
                .ToList();
            
            // Add the lowest line that requires a higher level
            var basicLine = availableProductionLines.Where(line => line.requiredOccupationLevel > level)
                .OrderBy(line => line.requiredOccupationLevel)
                .FirstOrDefault();
            if (basicLine != null)
            {
                lines.Add(basicLine);
            }
        }
        else
        {
            // Add basic lines
            lines = availableProductionLines
                .Where(line => line.requiredOccupationLevel == 0 || line.requiredOccupationLevel == 1)
                .ToList();
        }

        return lines.ToArray();
    }

    public OccupationSO GetOccupation() => _occupation;
}
