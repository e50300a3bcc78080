using System;
using UnityEngine;

/// <summary>
/// A whole mining world: entering the world enters its mine.
/// </summary>
public class AreaMine : MonoBehaviour
{
    public static event Action<MineSO> OnMineEnter;
    public static event Action OnMineExit;
}
