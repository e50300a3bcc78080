using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A whole mining world (on its World object): the world's mine is entered once the Shared scene,
/// whose mine status, minimap and mine controller hear it, has loaded after the world, and left
/// when the world ends.
/// </summary>
public class AreaMine : MonoBehaviour
{
    public static event Action<MineSO> OnMineEnter;
    public static event Action OnMineExit;

    void Awake()
    {
        SceneManager.sceneLoaded += sceneLoaded;
    }

    void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name != "Shared") return;
        SceneManager.sceneLoaded -= sceneLoaded;
        OnMineEnter?.Invoke(GetComponent<World>().GetMineInfo());
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= sceneLoaded;
        OnMineExit?.Invoke();
    }
}
