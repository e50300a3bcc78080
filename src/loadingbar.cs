/*
 * Fills a UI Image from 0 at speed per second, and restarts from 0 once it is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class loadingbar : MonoBehaviour
{
  
    RectTransform rectComponent;
    Image imageComp;
    public float speed = 0;
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
        imageComp = rectComponent.GetComponent<Image>();
        imageComp.fillAmount = 0;
    }
    void Update()
    {
        // Image.fillAmount is clamped to 0 to 1, so an overshoot lands exactly on 1 and the next
        // frame resets it. Speed 0.5 fills in about two seconds, and speed 0 never moves.
        if(imageComp.fillAmount != 1){
            imageComp.fillAmount += Time.deltaTime * speed;
        }else{
            imageComp.fillAmount = 0;
        }
       
    }
}
