using UnityEngine;

/// <summary>
/// Marks an ore object that the hero can mine; MineCtrl keeps its id on the server and what is left.
/// </summary>
public class Ore : MonoBehaviour
{
    public string id;
    public int amount;
}
