/*
 * Shows a warning bubble through UIManager when an object tagged Player enters this 2D trigger.
 */
using UnityEngine;

public class PreGraveyardTrigger : MonoBehaviour
{
    private bool hasShownBubble = false;
    private string hasShownKey = "HasShownInfoBubble";
    
    private void Start()
    {
        // The flag starts from the PlayerPrefs value under hasShownKey, where 1 means already
        // shown and a missing key counts as 0.
        hasShownBubble = PlayerPrefs.GetInt(hasShownKey, 0) == 1;
    }
    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if(!hasShownBubble)
            {
                UIManager.Instance.ShowWarningBubble("Czuję tu jakąś dziwną energię...");
                hasShownBubble = true;
            } else
            {
                // Every player entry flips the flag, so starting from false the bubble appears on
                // the first, third and fifth entries.
                hasShownBubble = false;
            }
        }
    }
}
