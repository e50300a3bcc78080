// The start: does the engine player's part. It points the game at the server (this machine
// unless given), registers the scene builders, loads the welcome screen and steps frames, taking
// a player's input from standard input, one command a line.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "http://localhost:8080", args.Length > 1 ? args[1] : "ws://localhost:8080");
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            // One command a frame: a player's clicks never fall in the same frame.
            if (lines.TryTake(out var line) && !Player.Execute(line)) Console.WriteLine($"Unknown command: {line}");
            Engine.Step(Player.FrameStep);
            Thread.Sleep(16);
        }
    }

    /// <summary>Sets the addresses before anything reads them, registers the scenes and loads the welcome screen.</summary>
    public static void Start(string apiBasePath, string wsAddress)
    {
        Globals.apiBasePath = apiBasePath;
        Globals.wsAddress = wsAddress;
        Scenes.Register();
        SceneManager.LoadScene("WelcomeScreen");
        Engine.Step();
    }
}
