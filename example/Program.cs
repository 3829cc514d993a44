// The host's part, as Unity plays it for the game: it builds the scenes that the game loads by name
// from their root behaviours, gives StartGameBehaviour its GameConfig, runs the frames, hands typed
// commands in as input and prints what the screens show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        Scenes.Define();
        SceneManager.LoadScene("MainScene");
        SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
        PlayerLoop.RunSeconds(3f);

        string line;
        while ((line = Console.ReadLine()) != null && !Application.HasQuit)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line.Split(' ', 2)[0], line.Contains(' ') ? line.Split(' ', 2)[1].Trim() : "");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
        if (!Application.HasQuit) Show();
        return 0;
    }

    static void Run(string command, string arg)
    {
        switch (command)
        {
            case "frames": PlayerLoop.RunFrames(int.Parse(arg)); break;
            case "wait": PlayerLoop.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "click": Click(arg); break;
            case "action": Rewired.HostInput.Press(arg); break;
            case "swipe": Swipe(arg); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
            case "show": Show(); break;
            case "pause":
                PlayerLoop.SendApplicationMessage("OnApplicationPause", true);
                PlayerLoop.RunFrame();
                PlayerLoop.SendApplicationMessage("OnApplicationPause", false);
                break;
            case "quit":
                PlayerLoop.SendApplicationMessage("OnApplicationQuit");
                Application.Quit();
                break;
            default: throw new ArgumentException("unknown command " + command);
        }
        if (command == "action" || command == "swipe" || command == "key" || command == "click") PlayerLoop.RunFrames(2);
    }

    /// <summary>A finger pressed at the middle of the screen, dragged a fifth of its height, and lifted.</summary>
    static void Swipe(string direction)
    {
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var step = direction == "up" ? new Vector2(0, 1) : direction == "down" ? new Vector2(0, -1) : direction == "left" ? new Vector2(-1, 0) : new Vector2(1, 0);
        var to = from + step * (Screen.height / 5f);
        var swipe = HandleInputBehaviour.Instance;
        if (swipe == null) throw new ArgumentException("no level is being played");
        Input.SetMousePosition(from);
        swipe.Press(from);
        PlayerLoop.RunFrame();
        Input.SetMousePosition(to);
        swipe.Drag(to);
        PlayerLoop.RunFrame();
        swipe.Release(to);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;
    }

    /// <summary>Clicks the active button whose object path ends with the given path.</summary>
    static void Click(string path)
    {
        var button = PlayerLoop.AllObjects.SelectMany(g => g.GetComponentsInChildren<Button>())
            .FirstOrDefault(b => ("/" + PathOf(b.transform)).EndsWith("/" + path));
        if (button == null) throw new ArgumentException("no active button at " + path);
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>The open screens and popups, then the text of every active label.</summary>
    static void Show()
    {
        var objects = PlayerLoop.AllObjects.ToList();
        Console.WriteLine("Open: " + string.Join(", ", objects.SelectMany(g => g.GetComponentsInChildren<UIPopup>())
            .Select(p => p.gameObject.name)));
        foreach (var label in objects.SelectMany(g => g.GetComponentsInChildren<TMPro.TMP_Text>()))
        {
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " / "));
        }
    }
}
