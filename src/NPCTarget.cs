/*
 * MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

public class NPCTarget : MonoBehaviour {

    void Start() {
    }

    void Update() {
        
    }
}
