/*
 * Collects named locations from the scene, lists them in a dropdown and, when one is picked, moves
 * the hero there and saves its coordinates in PlayerPrefs as whole numbers. Start fills
 * locationsData before building the dropdown, because the options are copied from its keys and
 * then looked up in it again by their text when the selection changes. A second button resets
 * tutorial progress.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class AdminPanelController : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown locationsDropdown;
    [SerializeField] private Button resetTutorialButton;
    [SerializeField] private Hero hero;

    private Dictionary<string, Vector3> locationsData = new Dictionary<string, Vector3>();
    string _chooseLocation = "--- choose ---";

    private void Start()
    {
        PopulateLocationsData();
        PopulateDropdown();
        locationsDropdown.onValueChanged.AddListener(OnDropdownValueChanged);
        resetTutorialButton.onClick.AddListener(OnResetTutorialButtonClicked);
    }

    private void OnResetTutorialButtonClicked()
    {
        TutorialManager.Instance.ResetTutorialProgress();
    }

    private void PopulateLocationsData()
    {
        locationsData.Clear();
        // The placeholder gets a key so its option text is found on lookup; OnDropdownValueChanged
        // then skips it, so picking it moves nothing.
        locationsData[_chooseLocation] = new Vector3(0f, 0f, 0f);

        GameObject locationsWrapper = GameObject.FindWithTag("LocationsWrapper");
        foreach (Transform child in locationsWrapper.transform)
        {
            // Only children that carry at least one script count as locations.
            if (child.GetComponents<MonoBehaviour>().Length > 0)
            {
                // Keys are child names, so a later child with the same name replaces the earlier
                // one's position.
                locationsData[child.name] = child.position;
            }
        }
    }
    
    private void PopulateDropdown()
    {
        locationsDropdown.ClearOptions();

        var optionsList = new List<string>(locationsData.Keys);
        locationsDropdown.AddOptions(optionsList);
    }

    private void OnDropdownValueChanged(int index)
    {
        string selectedOption = locationsDropdown.options[index].text;

        if (locationsData.TryGetValue(selectedOption, out Vector3 position))
        {
            if (selectedOption != _chooseLocation) 
            {
                Debug.Log("Teleporting to: " + selectedOption);
                // The int cast truncates toward zero, so 3.7 is saved as 3 and -2.5 as -2. The
                // hero itself moves to the exact x and y, with z set to 0.
                PlayerPrefs.SetInt("pos_x", (int)position.x);
                PlayerPrefs.SetInt("pos_y", (int)position.y);
                hero.transform.position = new Vector3(position.x, position.y, 0);
            }
        }
    }
}
