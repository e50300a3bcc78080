/*
 * Turns its RectTransform counterclockwise by rotateSpeed degrees per second, 200 by default. A
 * negative speed turns it the other way.
 */
using UnityEngine;
using UnityEngine.UI;

public class rotatetotate : MonoBehaviour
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
            float  amonut = (rotateSpeed) * Time.deltaTime;
            rectComponent.Rotate(0,0,amonut);

    }
}
