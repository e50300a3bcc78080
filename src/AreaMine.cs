using System;
using UnityEngine;

/// <summary>
/// A whole mining world (on its World object): the world's mine is entered when the world starts
/// and left when it ends.
/// </summary>
public class AreaMine : MonoBehaviour
{
    public static event Action<MineSO> OnMineEnter;
    public static event Action OnMineExit;

    void Start()
    {
        OnMineEnter?.Invoke(GetComponent<World>().GetMineInfo());
    }

    void OnDestroy()
    {
        OnMineExit?.Invoke();
    }
}
