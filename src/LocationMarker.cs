/*
 * Bobs the object up and down around where it started.
 */
using UnityEngine;

public class LocationMarker : MonoBehaviour
{
    private Vector3 startPosition;
    public float amplitude = 5f;
    public float speed = 1f;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        // Amplitude is divided by 100, so the default of 5 gives ±0.05 units, with one cycle every
        // 2π/speed seconds.
        float newY = Mathf.Sin(Time.time * speed) * amplitude / 100 ;
        transform.position = startPosition + new Vector3(0, newY, 0);
    }

}
