/*
 * Toggles a debug-log object with the keyboard D key through an InputAction of its own. The action
 * is enabled only while this component is enabled and is disposed when the component is destroyed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ToggleDebugLogs : MonoBehaviour
{
    public GameObject debugLogs;

    private InputAction toggleAction;

    void Awake()
    {
        toggleAction = new InputAction("Toggle", InputActionType.Button, "<Keyboard>/d");
        toggleAction.performed += Toggle;
    }

    void OnEnable()
    {
        toggleAction.Enable();
    }

    void OnDisable()
    {
        toggleAction.Disable();
    }

    /// <summary>
    /// Flips the object against its own activeSelf, so each press reverses the last state.
    /// </summary>
    void Toggle(InputAction.CallbackContext context)
    {
        debugLogs.SetActive(!debugLogs.activeSelf);
    }

    void OnDestroy()
    {
        toggleAction.performed -= Toggle;
        toggleAction.Dispose();
    }
}
