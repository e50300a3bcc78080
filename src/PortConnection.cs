/*
 * Fills one port-connection row with destination, travel time and cost, and starts that journey
 * when its button is clicked. StartJourney posts the connection guid to the port endpoint. On
 * success it stores the destination port name and arrival time in PlayerPrefs, updates HeroStats,
 * switches the websocket world and loads the scene named by the hero's new occupation.
 */
using Proyecto26;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PortConnection : MonoBehaviour
{
    private PortConnectionSO _connection;

    private RequestHelper currentRequest;

    [SerializeField]
    private Transform _destination;
    [SerializeField]
    private Transform _duration;
    [SerializeField]
    private Transform _cost;
    [SerializeField]
    private Button _startButton;

    public void loadConnectionData(PortConnectionSO portConnection)
    {
        this._connection = portConnection;

        this._destination.GetComponent<TextMeshProUGUI>().text = "Destination: " + this._connection.GetDestinationName();
        this._duration.GetComponent<TextMeshProUGUI>().text = "Duration: " + this._connection.GetTravelTime().ToString() + "s";
        this._cost.GetComponent<TextMeshProUGUI>().text = "Cost: " + this._connection.GetCost().ToString() + "gp";

        // PortCtrl instantiates a fresh row on each load, so each button gets this listener once.
        this._startButton.onClick.AddListener(StartJourney);
    }

    private void StartJourney()
    {
        Debug.Log("Starting journey to " + this._connection.GetDestinationName() + ", guid: " + this._connection.guid);

        this.currentRequest = new RequestHelper
        {
            Uri = Globals.apiBasePath + "/map/port/" + this._connection.guid,
            EnableDebug = true
        };

        var promise = RestClient
            .Post(this.currentRequest)
            .Then(res =>
            {
                MapActionResponse mapPortMove = MapActionResponse.CreateFromJSON(res.Text);

                // A failed reply only logs; HeroStats and the current scene stay unchanged.
                if (mapPortMove.success)
                {
                    HeroEssentials player = mapPortMove.playerData;

                    PlayerPrefs.SetString("DestinationPort", this._connection.GetDestinationPort().name);
                    PlayerPrefs.SetInt("ArrivalTime", player.occupation_finish);

                    // overwrite global variables with current page state
                    HeroStats.Instance.SetOccupiedWith(player.occupied_with);
                    // changeWorld gets the old world id, so it runs before SetCurrentWorldId
                    // replaces it.
                    GameObject.FindWithTag("Player").GetComponent<WebSocketsMapMovement>().changeWorld(HeroStats.Instance.GetCurrentWorldId(), player.world);
                    HeroStats.Instance.SetCurrentWorldId(player.world);
                    HeroStats.Instance.SetPosition(player.x, player.y);

                    // start ship loading scene
                    SceneManager.LoadScene(player.occupied_with);
                } else {
                    Debug.Log("Can't use port. Error: " + mapPortMove.errorMessage);
                }

                // clear header
                RestClient.ClearDefaultParams();
            })
            .Catch(err =>
            { // 500, 404 and such
                // A rejected request skips the Then callback, so on this path the default params
                // are not cleared and only a log line is written.
                Debug.Log(err.Message);
            });
    }
}
