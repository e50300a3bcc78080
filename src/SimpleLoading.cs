/*
 * Spins its RectTransform clockwise at rotateSpeed degrees per second, so the default 200 turns it
 * 200 degrees each second.
 */
using UnityEngine;
using UnityEngine.UI;  


public class SimpleLoading : MonoBehaviour
{
    RectTransform rectComponent;
    Image imageComp;
    public float rotateSpeed = 200f;
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();


    }
    void Update()
    {
        rectComponent.Rotate(0,0,-(rotateSpeed) * Time.deltaTime);

    }
}
