/*
 * Holds one serialized visibility flag and no behaviour.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    [SerializeField] private bool isTooltipVisible = false;

}
