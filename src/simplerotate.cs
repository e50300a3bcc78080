/*
 * Rotates its RectTransform in discrete steps driven by a counter that grows by rotateSpeed per
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class simplerotate : MonoBehaviour
{
  
    
    RectTransform rectComponent;
    Image imageComp;

     float currentvalue = 0;

    public float rotateSpeed = 200f;
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();


    }
    void Update()
    {
            currentvalue = currentvalue + Time.deltaTime * rotateSpeed;
            // Truncating to int makes the image jump in 72-degree clockwise steps, a fifth of a
            // turn each. At 200 per second that is 200 jumps per second.
            rectComponent.transform.rotation = Quaternion.Euler(0, 0, -72f * (int)currentvalue);

    }
}
