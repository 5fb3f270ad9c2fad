// The host's commands: each typed line becomes a stretch of the player loop, a UI event, an
// inspector change, a contact, a tap or a tilt; after each, what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Game
{
    static Game current;
    static readonly Type[] Components = typeof(GameManager).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())
        .Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();

    /// <summary>The lines the engine and the stand-ins printed, not yet taken.</summary>
    public readonly List<string> log = new List<string>();
    readonly Dictionary<GameObject, Vector3> entered = new Dictionary<GameObject, Vector3>();

    static Game()
    {
        Application.logMessageReceived += (message, stackTrace, type) => current?.log.Add(message);
    }

    /// <summary>A fresh world with the Game scene loaded and its first frame run.</summary>
    public Game()
    {
        Host.Reset();
        current = this;
        Host.RegisterScene("Game", GameScene.Build);
        Host.Load("Game");
        Host.Frame();
    }

    public string[] TakeLog()
    {
        var lines = log.ToArray();
        log.Clear();
        return lines;
    }

    public void Quit() => Host.Quit();

    /// <summary>The first component of that type on an active object.</summary>
    public T Find<T>() where T : Component => (T)Object.FindObjectsOfType(typeof(T)).FirstOrDefault();

    /// <summary>Runs one command; returns what went wrong, or null.</summary>
    public string Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "wait":
                    Host.Run(Number(w[1]));
                    return null;
                case "call":
                case "set":
                    return Invoke(w);
                case "touch":
                    return Touch(w[1], w.Length > 2 ? int.Parse(w[2]) : 0);
                case "meet":
                    var first = Nearest(w[1], Find<PlayerControl>().transform.position, null, false);
                    var second = first == null ? null : Nearest(w[2], first.transform.position, first, false);
                    if (second == null) return "nothing tagged " + (first == null ? w[1] : w[2]) + " is in play";
                    Host.Meet(first, second);
                    return null;
                case "tap":
                    Host.Tap(Number(w[1]), Number(w[2]));
                    Host.Frame();
                    return null;
                case "tilt":
                    Host.Tilt(Number(w[1]));
                    return null;
            }
            return "unknown command: " + w[0];
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
        {
            return "could not read \"" + line.Trim() + "\" (README.md lists the commands)";
        }
    }

    /// <summary>`call Type.Method [arg]` as a UI event wired in the scene does; `set Type.field value`
    /// as the inspector does.</summary>
    string Invoke(string[] w)
    {
        var parts = w[1].Split('.');
        var type = Components.FirstOrDefault(t => t.Name == parts[0]);
        if (type == null || parts.Length != 2) return "there is no component called " + parts[0];
        var call = string.Join(" ", w.Skip(1));
        if (w[0] == "call" && GameScene.buttons.TryGetValue(call, out var button))
        {
            if (!button.gameObject.activeInHierarchy) return "the button for " + call + " isn't shown";
            button.onClick.Invoke();
            return null;
        }
        var target = Object.FindObjectsOfType(type).FirstOrDefault();
        if (target == null) return "no " + type.Name + " is in play";
        if (w[0] == "set")
        {
            var field = type.GetField(parts[1]);
            if (field == null) return type.Name + " has no public field " + parts[1];
            field.SetValue(target, Parse(w[2], field.FieldType));
            return null;
        }
        var method = type.GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == w.Length - 2);
        if (method == null) return type.Name + " has no public method " + parts[1] + " taking " + (w.Length - 2) + " value(s)";
        try { method.Invoke(target, method.GetParameters().Select((p, i) => Parse(w[i + 2], p.ParameterType)).ToArray()); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        return null;
    }

    /// <summary>The ball meets the nearest active object with that tag; a pin box first has the
    /// given number of its pins knocked over.</summary>
    string Touch(string tag, int pinsDown)
    {
        var ball = Find<PlayerControl>().gameObject;
        var thing = Nearest(tag, ball.transform.position, ball, true);
        if (thing == null) return "nothing tagged " + tag + " is in play";
        var pins = thing.GetComponent<PinManager>()?.pin;
        for (int i = 0; pins != null && i < Math.Min(pinsDown, pins.Length); i++) pins[i].localRotation = Quaternion.Euler(90, 0, 0);
        if (!Host.Meet(ball, thing)) return "the ball passes through: its collider is off";
        entered[thing] = thing.transform.position;
        return null;
    }

    /// <summary>The nearest active object with the tag and a collider on. The ball enters by the
    /// object's first collider, and not what it is already in (a box it has entered counts again
    /// once the pool has moved it); what lies ahead of it, or has just been reached (5 m behind at
    /// most), comes first. The destroyers meet any collider, the solid body of a box too.</summary>
    GameObject Nearest(string tag, Vector3 from, GameObject except, bool entering) =>
        GameObject.FindGameObjectsWithTag(tag)
            .Where(g => g != except && g.GetComponents<Collider>().Take(entering ? 1 : int.MaxValue).Any(c => c.enabled))
            .Where(g => !entering || !(entered.TryGetValue(g, out var at) && at == g.transform.position))
            .OrderBy(g => entering && g.transform.position.z < from.z - 5)
            .ThenBy(g => Vector3.Distance(g.transform.position, from))
            .FirstOrDefault();

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static object Parse(string s, Type type) => Convert.ChangeType(s, type, CultureInfo.InvariantCulture);

    /// <summary>The open windows, the labels with their texts, the other things shown, what is in
    /// play on the track (by name, without the pool's index), the camera and the ball.</summary>
    public string Screen()
    {
        var ui = Find<UIManager>();
        var windows = new HashSet<GameObject>(ui.window) { ui.tutorialWindow, ui.gameOverWindow, ui.goalWindow };
        var open = new List<string>();
        var labels = new List<string>();
        var shown = new List<string>();
        void Walk(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var g = t.GetChild(i).gameObject;
                if (!g.activeSelf) continue;
                var text = g.GetComponent<Text>();
                if (windows.Contains(g)) open.Add(g.name);
                else if (text != null) { if (text.text != "") labels.Add(g.name + " \"" + text.text + "\""); }
                else if (Enumerable.Range(0, g.transform.childCount).All(k => !g.transform.GetChild(k).gameObject.activeSelf)) shown.Add(Describe(g));
                Walk(g.transform);
            }
        }
        Walk(ui.transform);
        var camera = Find<CameraControl>();
        var ball = Find<PlayerControl>();
        var world = Find<GameManager>().gameObjects;
        var track = Enumerable.Range(0, world.childCount).Select(i => world.GetChild(i).gameObject)
            .Where(g => g.activeSelf && g != ball.gameObject).Concat(GameObject.FindGameObjectsWithTag("FireBall"))
            .GroupBy(g => Regex.Replace(g.name, "_\\d+$", "")).Select(n => n.Key + " " + n.Count());
        return "  windows: " + string.Join(", ", open) + "\n  labels: " + string.Join(", ", labels) + "\n  shown: " + string.Join(", ", shown)
            + "\n  track: " + string.Join(", ", track)
            + string.Format(CultureInfo.InvariantCulture, "\n  camera: {0} pitch {1:0} fov {2:0}, sky {3} {4}", camera.transform.position,
                2 * Math.Asin(camera.transform.rotation.x) * 180 / Math.PI, camera.GetComponent<Camera>().fieldOfView,
                RenderSettings.skybox.name, RenderSettings.skybox.GetColor("_Tint"))
            + string.Format(CultureInfo.InvariantCulture, "\n  ball: {0} speed {1:0.0}", ball.transform.position, ball.GetComponent<Rigidbody>().velocity.magnitude);
    }

    static string Describe(GameObject g)
    {
        if (g.GetComponent<Toggle>() is Toggle toggle) return g.name + (toggle.isOn ? " on" : " off");
        if (g.GetComponent<Scrollbar>() is Scrollbar bar) return g.name + " " + bar.value.ToString("0.00", CultureInfo.InvariantCulture);
        if (g.GetComponent<Image>() is Image image && image.sprite != null) return g.name + " " + image.sprite.name;
        return g.name;
    }
}
