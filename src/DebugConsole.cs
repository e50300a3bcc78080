/*
 * Mirrors Unity log messages into an on-screen text box, keeping only the 15 most recent. The
 * handler is registered in Awake, and the whole text is rebuilt from the queue on each message.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugConsole : MonoBehaviour
{
    public TMP_Text consoleText;
    public ScrollRect scrollRect;

    private Queue<string> logQueue = new Queue<string>();
    private const int maxLogCount = 15;

    void Awake()
    {
        Application.logMessageReceived += HandleLog;
    }

    void Start()
    {
        // Keeps the console text from catching raycasts so it does not block clicks on UI beneath
        // it.
        consoleText.raycastTarget = false;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        logQueue.Enqueue(logString);
        // A 16th message raises the count to 16, so the oldest is dropped; stack traces and log
        // types are not shown.
        if (logQueue.Count > maxLogCount)
        {
            logQueue.Dequeue();
        }

        string newText = string.Join("\n", logQueue.ToArray());
        consoleText.text = newText;
    }
}
