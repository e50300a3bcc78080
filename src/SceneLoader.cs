/*
 * Picks and loads the hero's scene. An empty or null occupation from HeroStats means the hero's
 * world scene, and any other value is used as the scene name itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private string _occupiedWith;

    public void LoadScene()
    {
        SceneManager.LoadScene("Shared");
        // "Shared" is loaded first in single mode, replacing every open scene, then the hero's
        // scene is added on top so both stay loaded.
        SceneManager.LoadScene(GetCurrentSceneName(), LoadSceneMode.Additive);
    }

    public void LoadWelcomeScreen()
    {
        SceneManager.LoadScene("WelcomeScreen");
    }

    public string GetCurrentSceneName()
    {
        // IsNormalScene also refreshes _occupiedWith, so the value returned below is the hero's
        // current occupation.
        if (IsNormalScene())
        {
            return WorldProps.Instance.getSceneNameByHeroWorld();
        }
        return _occupiedWith;
    }

    public bool IsNormalScene()
    {
        _occupiedWith = HeroStats.Instance.GetOccupiedWith();

        if (_occupiedWith == null || _occupiedWith == "")
        {
            return true;
        }
        return false;
    }

    public bool IsSceneUnderground()
    {
        // A hero with an occupation is never reported as underground, whatever world they are in.
        if (!IsNormalScene())
        {
            return false;
        }

        return WorldProps.Instance.IsHeroWorldUnderground();
    }
}
