/*
 * At start, collects the direct children of the object tagged LocationsWrapper. It wraps each
 * child's Location component in a LocationData and passes the list to FileHandler.SaveToJSON under
 * the configured filename.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public class LocationsExport : MonoBehaviour
{
    GameObject[] locations;
    [SerializeField] string filename = "locations.json";

    // Start is called before the first frame update
    void Start()
    {    
        // init must run first, because the export below reads locations.
        init();
        FileHandler.SaveToJSON(locations.Select(l => new LocationData(l.GetComponent<Location>())).ToList(), filename);
    }

    void init(){
      
        // FindWithTag returns null when no object carries the tag, and the loop below then throws.
        GameObject locationsWrapper = GameObject.FindWithTag("LocationsWrapper");
        List<GameObject> locationsList = new List<GameObject>();
        // Only direct children are listed, not deeper descendants.
        foreach (Transform locationTransform in locationsWrapper.transform)
        {
            locationsList.Add(locationTransform.gameObject);
        }

        foreach (GameObject l in locationsList){
            Location locationComponent = l.GetComponent<Location>();
        }
        locations = locationsList.ToArray();
    }
}
