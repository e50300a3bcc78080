/*
 * Fills a dropdown with the available locale names, selects the locale saved in PlayerPrefs and
 * persists each new choice. Dropdown indices match locale indices because both come from the same
 * list in the same order.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class LocalizationManager : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown languageDropdown;

    void Start()
    {
        PopulateLanguageDropdown();
        LoadSavedLanguage();
        // The listener is attached after loading, so setting the dropdown value there does not
        // call OnLanguageChanged and save again.
        languageDropdown.onValueChanged.AddListener(OnLanguageChanged);
    }

    void PopulateLanguageDropdown()
    {
        languageDropdown.options.Clear();
        foreach (var localeIdentifier in LocalizationSettings.AvailableLocales.Locales)
        {
            languageDropdown.options.Add(new TMP_Dropdown.OptionData(localeIdentifier.LocaleName));
        }

    }

    void LoadSavedLanguage()
    {
        // With no saved key, the current locale's name is used. If no locale matches, neither the
        // selection nor the dropdown changes.
        string savedLanguage = PlayerPrefs.GetString("SelectedLanguage", LocalizationSettings.SelectedLocale.LocaleName);
        var locales = LocalizationSettings.AvailableLocales.Locales;

        for (int i = 0; i < locales.Count; i++)
        {
            if (locales[i].LocaleName == savedLanguage)
            {
                LocalizationSettings.SelectedLocale = locales[i];
                languageDropdown.value = i;
                break;
            }
        }
    }

    void OnLanguageChanged(int index)
    {
        var selectedLocale = LocalizationSettings.AvailableLocales.Locales[index];
        LocalizationSettings.SelectedLocale = selectedLocale;
        PlayerPrefs.SetString("SelectedLanguage", selectedLocale.LocaleName);
        PlayerPrefs.Save();
    }
}
