using UnityEngine;

/// <summary>
/// Marks an ore object that the hero can mine.
/// </summary>
public class Ore : MonoBehaviour
{
}
