using System;
using Newtonsoft.Json;
using Proyecto26;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the sea-travel countdown from the PlayerPrefs keys ArrivalTime (Unix seconds) and
/// DestinationPort, refreshing every second.
/// </summary>
public class JourneyInfo : MonoBehaviour
{
    private IEnumerator coroutine;
    private bool _gameStarted = false;

    private void Start()
    {
        TextUpdate();
        StartCoroutine(Print());
    }
    
    private IEnumerator Print()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            TextUpdate();
        }
    }
    
    private void TextUpdate()
    {
        // A missing ArrivalTime reads as 0, which gives a negative timeLeft and starts loading at
        // once.
        var timeLeft = PlayerPrefs.GetInt("ArrivalTime") - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (timeLeft > 0)
        {
            // Travel in progress
            gameObject.GetComponent<TextMeshProUGUI>().text = "Destination: " + PlayerPrefs.GetString("DestinationPort") + "<br>Arriving in: " + timeLeft + "s";
        } 
        else
        {
            // Free
            gameObject.GetComponent<TextMeshProUGUI>().text = "Destination: " + PlayerPrefs.GetString("DestinationPort") + "<br>Arrived, please wait...";
            
            
            // Strictly below zero, so at exactly zero it shows "Arrived" for one more tick before
            // loading. The flag makes loading start only once even though this runs every second,
            // until a failed request clears it.
            if (timeLeft < 0 && !_gameStarted)
            {
                _gameStarted = true;
                gameObject.GetComponent<CombinedLoader>().InitiateLoader();
                RestClient.Get(Globals.apiBasePath + "/hero/getEssentialData").Then(
                    res =>
                    {
                        HeroEssentials heroEssentials = JsonConvert.DeserializeObject<EssentialDataResponse>(res.Text).heroData;
                        HeroStats.Instance.SetOccupiedWith(heroEssentials.occupied_with);
                        Debug.Log("JI heroEssentials.occupied_with: " + heroEssentials.occupied_with);
                        gameObject.GetComponent<CombinedLoader>().LoadScenes();
                    }).Catch(err =>
                    {
                        // The next tick asks again.
                        Debug.Log(err.Message);
                        _gameStarted = false;
                    });
            }
        }
    }
}
