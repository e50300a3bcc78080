/*
 * Lets the player pick a race by showing only that race's description, then on submit maps the
 * name to an id from 1 to 6 and stores it in PlayerPrefs under "race_id". A valid choice moves on
 * to guest registration when the "AsGuest" pref is 1, or to the registration form otherwise.
 */
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RaceChoice : MonoBehaviour
{
    private Transform _raceDescriptions;
    private string _chosenRace;

    [SerializeField] private Button submitButton;

    void Awake()
    {
        // Expects a child named "RaceDescriptions" whose children are named after the races.
        _raceDescriptions = transform.Find("RaceDescriptions");
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        submitButton.onClick.AddListener(submitRaceChoice);
    }

    public void RaceChosen(string raceName)
    {
        Debug.Log("Clicked rase: " + raceName);

        // Every description is hidden first, so at most one stays visible.
        foreach (Transform child in _raceDescriptions)
        {
            child.gameObject.SetActive(false);
        }

        // raceName must match a child under RaceDescriptions, or Find returns null.
        _raceDescriptions.Find(raceName).gameObject.SetActive(true);
        _chosenRace = raceName;
    }

    private void submitRaceChoice()
    {
        Debug.Log("Chosen race: " + _chosenRace);
        int chosenRaceId;
        switch (_chosenRace)
        {
            case "Halfling":
                chosenRaceId = 1;
                break;

            case "Elf":
                chosenRaceId = 2;
                break;

            case "Human":
                chosenRaceId = 3;
                break;

            case "Dwarf":
                chosenRaceId = 4;
                break;

            case "Troll":
                chosenRaceId = 5;
                break;

            case "Vampire":
                chosenRaceId = 6;
                break;
            default:
                // An unknown or never-chosen race gives 0, and the check below then does nothing.
                chosenRaceId = 0;
                break;
        }

        if (chosenRaceId > 0)
        {
            PlayerPrefs.SetInt("race_id", chosenRaceId);
            // Searches this object and its parents; with no WelcomeScreen found, the id is saved
            // but nothing opens.
            WelcomeScreen welcome = GetComponentInParent<WelcomeScreen>();
            if (welcome != null)
            {
                if (PlayerPrefs.GetInt("AsGuest") == 1)
                {
                    welcome.GuestRegistration();
                }
                else
                {
                    welcome.OpenRegistrationForm();
                }

            }
        }
    }
}
