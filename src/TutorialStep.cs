/*
 * Holds the title and message for one tutorial step; its asset name is the lookup key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewTutorial", menuName = "Tutorial/TutorialStep")]
public class TutorialStep : ScriptableObject
{
    public string title;

    [TextArea(3, 10)]
    public string message;
}
