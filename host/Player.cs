// The start: what a player's mouse and keyboard do, one command a line (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Player
{
    /// <summary>Runs one command; returns false for an unknown or malformed one (a missing object is told on the console).</summary>
    public static bool Execute(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "click": Click(arg, PointerEventData.InputButton.Left); return true;
            case "rclick": Click(arg, PointerEventData.InputButton.Right); return true;
            case "drag":
                var ends = arg.Split(' ');
                if (ends.Length != 2) return false;
                Drag(ends[0], ends[1]);
                return true;
            case "type":
                var field = arg.Split(' ', 2);
                Type(field[0], field.Length > 1 ? field[1] : "");
                return true;
            case "key": InputSystem.Press("<Keyboard>/" + arg); return true;
            case "tap": case "rtap":
                var xy = arg.Split(' ');
                if (xy.Length != 2) return false;
                Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), parts[0] == "tap");
                return true;
            case "hover": Hover(arg); return true;
            case "set":
                var choice = arg.Split(' ', 2);
                if (choice.Length != 2) return false;
                Set(choice[0], choice[1]);
                return true;
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
            case "step": FrameStep = float.Parse(arg, CultureInfo.InvariantCulture); return true;
            case "look": Console.WriteLine(Look()); return true;
            default: return false;
        }
    }

    /// <summary>The active object at the path; "name[n]" is the n-th of the siblings of that name (from 1).
    /// None under a canvas group that blocks no raycasts, as the engine's pointer reaches none there.</summary>
    static GameObject Named(string path)
    {
        var parts = path.Split('/');
        var go = Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && At(g.transform, parts, parts.Length - 1));
        if (go == null) Console.WriteLine($"No active object '{path}'");
        else if (!Reached(go.transform))
        {
            Console.WriteLine($"'{path}' is hidden and takes no pointer");
            go = null;
        }
        return go;
    }

    static readonly Regex Nth = new Regex(@"^(.*)\[(\d+)\]$");

    static bool At(Transform t, string[] parts, int i)
    {
        if (i < 0) return true;
        var nth = Nth.Match(parts[i]);
        string name = nth.Success ? nth.Groups[1].Value : parts[i];
        return t != null && t.name == name && (!nth.Success || Index(t) == int.Parse(nth.Groups[2].Value)) && At(t.parent, parts, i - 1);
    }

    /// <summary>Which of the active siblings of its name it is, from 1.</summary>
    static int Index(Transform t) =>
        (t.parent == null ? Engine.AllObjects().Where(g => g.transform.parent == null).Select(g => g.transform) : t.parent.Cast<Transform>())
            .Where(s => s.name == t.name && s.gameObject.activeInHierarchy).ToList().IndexOf(t) + 1;

    static bool Reached(Transform t) => t == null || (t.GetComponent<CanvasGroup>()?.blocksRaycasts ?? true) && Reached(t.parent);

    /// <summary>The nearest object, from this one up, with a handler of that kind (as the event system bubbles).</summary>
    static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handlers = t.gameObject.GetComponents<T>();
            if (handlers.Length == 0) continue;
            foreach (var h in handlers) call(h, data);
            return;
        }
    }

    static PointerEventData Pointer(GameObject target, PointerEventData.InputButton button) =>
        new PointerEventData(EventSystem.current) { button = button, pointerCurrentRaycast = new RaycastResult { gameObject = target } };

    public static bool Click(string path, PointerEventData.InputButton button)
    {
        var go = Named(path);
        if (go == null) return false;
        var data = Pointer(go, button);
        Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        Send<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
        return true;
    }

    static GameObject hovered;

    /// <summary>Moves the pointer onto an object: the one it was over gets its exit, this one its enter.</summary>
    public static bool Hover(string path)
    {
        var go = Named(path);
        if (go == null) return false;
        if (hovered) Send<IPointerExitHandler>(hovered, Pointer(hovered, PointerEventData.InputButton.Left), (h, d) => h.OnPointerExit(d));
        hovered = go;
        Send<IPointerEnterHandler>(go, Pointer(go, PointerEventData.InputButton.Left), (h, d) => h.OnPointerEnter(d));
        return true;
    }

    /// <summary>The game time of one frame (the start's frames, waits included); higher makes time run faster than real time.</summary>
    public static float FrameStep = 1f / 60f;

    public static bool Drag(string from, string to)
    {
        GameObject source = Named(from), target = Named(to);
        if (source == null || target == null) return false;
        var data = Pointer(source, PointerEventData.InputButton.Left);
        Send<IPointerDownHandler>(source, data, (h, d) => h.OnPointerDown(d));
        data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
        Send<IDragHandler>(source, data, (h, d) => h.OnDrag(d));
        Send<IPointerUpHandler>(source, data, (h, d) => h.OnPointerUp(d));
        return true;
    }

    /// <summary>Types into an input field and leaves it, as a player does.</summary>
    public static bool Type(string path, string text)
    {
        var field = Named(path)?.GetComponent<TMP_InputField>();
        if (field == null) return false;
        field.text = text;
        field.onEndEdit.Invoke(text);
        return true;
    }

    /// <summary>Chooses a dropdown's option by its text, or moves a slider to a value.</summary>
    public static bool Set(string path, string value)
    {
        var go = Named(path);
        if (go == null) return false;
        if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            int index = dropdown.options.FindIndex(o => o.text == value);
            if (index < 0) Console.WriteLine($"No option '{value}' in '{path}'");
            else dropdown.value = index;
            return index >= 0;
        }
        if (go.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            return true;
        }
        Console.WriteLine($"'{path}' is neither a dropdown nor a slider");
        return false;
    }

    /// <summary>A mouse button at a world position, through the main camera.</summary>
    public static void Tap(float x, float y, bool left)
    {
        Mouse.current.SetPosition(Camera.main.WorldToScreenPoint(new Vector3(x, y)));
        InputSystem.Press(left ? "<Mouse>/leftButton" : "<Mouse>/rightButton");
    }

    /// <summary>Steps frames for that much game time, at the pace of real time, as the start does.</summary>
    public static void Wait(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end - 1e-5f)
        {
            Engine.Step(FrameStep);
            Thread.Sleep(16);
        }
    }

    /// <summary>Steps frames at the pace of real time until the condition holds, for at most that long.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10f)
    {
        float end = Time.time + seconds;
        while (!condition())
        {
            if (Time.time >= end) return false;
            Engine.Step(FrameStep);
            Thread.Sleep(16);
        }
        return true;
    }

    /// <summary>The path that names the object, with "[n]" where siblings share its name.</summary>
    static string PathOf(Transform t)
    {
        string name = t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        return t.parent != null && t.parent.Cast<Transform>().Count(s => s.name == t.name && s.gameObject.activeInHierarchy) > 1 ? $"{name}[{Index(t)}]" : name;
    }

    /// <summary>The texts of the active objects that can be seen, one "path: text" a line.</summary>
    public static string Look() => string.Join("\n",
        UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != "" && t.color.a > 0 && Shown(t.transform)).Select(t => $"{PathOf(t.transform)}: {t.text}"));

    /// <summary>Whether no canvas group above hides it.</summary>
    public static bool Shown(Transform t) => t == null || (t.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f && Shown(t.parent);
}
