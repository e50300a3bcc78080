/*
 * Shows a port panel with its name, its description and one PortConnection row per connection of
 * the port. Each loadLocation call destroys the previous rows before instantiating new ones from
 * the prefab under the wrapper.
 */
using Proyecto26;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PortCtrl : MonoBehaviour
{

    [SerializeField]
    private Transform _portConnectionsWrapper;

    [SerializeField]
    private Transform _title;

    [SerializeField]
    private Transform _description;

    [SerializeField]
    private PortConnection _portConnectionPrefab;

    private PortSO _portSO;

    // Start is called before the first frame update
    void Start()
    {
        // close panel
        GameObject CloseButton = transform.Find("Top Bar/CloseButton").gameObject;
        Button CloseButtonButton = CloseButton.GetComponent<Button>();
        CloseButtonButton.onClick.AddListener(this.HidePanel);

        // don't show panel in first place
        this.HidePanel();
    }

    private void HidePanel()
    {
        gameObject.SetActive(false);
    }

    public void loadLocation(Port foundLocation)
    {
        // more data organizing
        this._portSO = foundLocation.locationSO;

        // get the connections
        Debug.Log("GetWorldName: " + this._portSO.GetWorldName().ToString());

        gameObject.SetActive(true);

        this._title.GetComponent<TextMeshProUGUI>().text = this._portSO.name;
        this._description.GetComponent<TextMeshProUGUI>().text = this._portSO.GetDescription();

        // clear connection wrappers
        this.ClearAllConnections();

        // rebuild connection wrapper
        foreach (PortConnectionSO connection in this._portSO.GetConnections())
        {
            // With no connections, the wrapper is left empty after the clear.
            PortConnection connectionInstance = Instantiate(_portConnectionPrefab, this._portConnectionsWrapper);

            connectionInstance.loadConnectionData(connection);
        }
    }

    void ClearAllConnections()
    {
        foreach (Transform child in this._portConnectionsWrapper)
        {
            // Destroy takes effect at the end of the frame, so destroying children while iterating
            // the wrapper is allowed. The old rows are still children while the new ones are being
            // added.
            Destroy(child.gameObject);
        }
    }
}
