/*
 * Keeps a list of input fields assigned in the Inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


public class TabNavigation : MonoBehaviour
{
    public TMP_InputField[] inputFields;

    void Update()
    {
    }

    /// <summary>
    /// Returns the first field in array order whose isFocused is true, or null.
    /// </summary>
    TMP_InputField GetSelectedInputField()
    {
        foreach (TMP_InputField field in inputFields)
        {
            if (field.isFocused)
            {
                return field;
            }
        }
        return null;
    }
}
