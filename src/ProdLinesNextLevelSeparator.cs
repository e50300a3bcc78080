/*
 * Empty component identifying the separator placed before lines above the hero's level.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ProdLinesNextLevelSeparator : MonoBehaviour
{
}
