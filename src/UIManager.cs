/*
 * Provides one global entry point for showing info and warning bubbles and hiding the minimap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

///<summary>
/// Manages the user interface of the game.
///</summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    [SerializeField] private InfoBubble _infoBubble;
    [SerializeField] private GameObject _minimap;

    /// <summary>
    /// The private constructor keeps other code from using new; Unity still creates the component
    /// itself.
    /// </summary>
    private UIManager() { }

    /// <summary>
    /// The first instance to wake becomes Instance, and any later one destroys its GameObject.
    /// </summary>
    void Awake()
    {
        // Singleton
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each method logs a warning instead of failing when its Inspector reference is unassigned.
    /// </summary>
    public void ShowInfoBubble(string message)
    {
        if (_infoBubble != null)
        {
            _infoBubble.ShowInfo(message);
        }
        else
            Debug.LogWarning("infoBubble is not assigned in UIManager.");
    }
    public void ShowWarningBubble(string message)
    {
        if (_infoBubble != null)
        {
            _infoBubble.ShowWarning(message);
        }
        else
            Debug.LogWarning("infoBubble is not assigned in UIManager.");
    }

    public void DisableMinimap()
    {
        if (_minimap != null)
        {
            _minimap.SetActive(false);
        }
        else
            Debug.LogWarning("minimap is not assigned in UIManager.");
    }

}
