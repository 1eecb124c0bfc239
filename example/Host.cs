// Does Unity's part for the game: sets up the engine stand-in, builds the scenes, steps frames and carries out
// the typed commands (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every command result and each scene-load note is written here, so swapping it redirects all
    /// of the host's printing.
    /// </summary>
    public static TextWriter Output = Console.Out;

    // Starts the game as Unity would: build index 0 loaded and running; with a microphone of that name, if named.
    public static void Start(string dataFolder, string microphone = null)
    {
        Engine.Reset();
        // A null or empty name leaves no microphone devices, which is an empty array rather than
        // null.
        Microphone.devices = string.IsNullOrEmpty(microphone) ? new string[0] : new[] { microphone };
        Application.dataPath = Path.Combine(dataFolder, "EyeMoTPaint3DX_Data");
        Application.persistentDataPath = Path.Combine(dataFolder, "persistent");
        Directory.CreateDirectory(Application.dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The mouse helper is copied over any earlier copy and then made readable, writable and
        // runnable by its owner.
        string mouse = Path.Combine(dataFolder, "EyeMoTMouse\\EyeMoTMouse.exe");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "EyeMoTMouse", "EyeMoTMouse.sh"), mouse, true);
        File.SetUnixFileMode(mouse, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Scenes.Register();
        // The handler is added before the first load, so that load is reported too: "scene 0
        // loaded".
        SceneManager.sceneLoaded += (scene, mode) => Output.WriteLine("scene " + scene.buildIndex + " loaded");
        Engine.LoadFirstScene();
        // One frame runs right after loading, before any command is carried out.
        Engine.Step();
    }

    // Finds an object by a GameObject.Find path, shown or hidden.
    public static GameObject Find(string path)
    {
        // The path is matched from its last part upward through the parents, and hidden objects
        // count too; the top part need not be a root, so "Options/OKBtn" also finds
        // "OptionCanvas/Options/OKBtn". The first match in Engine.Objects wins.
        string[] parts = path.Split('/');
        return Engine.Objects.FirstOrDefault(go =>
        {
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
            }
            return true;
        });
    }

    // Carries out one typed command; false on "quit".
    public static bool Execute(string line)
    {
        // Repeated spaces are dropped from the words, but the argument is everything after the
        // first word, trimmed, so a path keeps any spaces inside it.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // The number is read in the invariant culture, so "0.5" means half a second
                // whatever the system culture is.
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return true;
            case "click":
                Click(rest);
                break;
            case "enter":
            case "exit":
                Pointer(rest, words[0] == "enter");
                break;
            case "key":
                // "key" holds the key for exactly one frame, releases it, and then the break runs
                // one more frame.
                Input.SetKey(Input.KeyFromName(rest), true);
                Engine.Step();
                Input.SetKey(Input.KeyFromName(rest), false);
                break;
            case "hold":
            case "release":
                Input.SetKey(Input.KeyFromName(rest), words[0] == "hold");
                break;
            case "type":
                Input.inputString = rest;
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                break;
            case "press":
            case "lift":
                Input.SetMouseButton(0, words[0] == "press");
                break;
            case "show":
                Output.WriteLine(Show(rest));
                // "show", "wait", unknown commands and empty lines all return before the trailing
                // step, so they add no extra frame.
                return true;
            case "remote":
                Remote.Execute(words.Skip(1).ToArray());
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                Output.WriteLine("unknown command: " + words[0]);
                return true;
        }
        // Every other command ends with one frame; afterwards false is returned if that frame
        // requested a quit.
        Engine.Step();
        return !Engine.QuitRequested;
    }

    static void Click(string path)
    {
        GameObject go = Find(path);
        Button button = go == null ? null : go.GetComponent<Button>();
        // A click needs a Button on an object that is shown in its hierarchy and interactable;
        // otherwise only a note is printed, though Execute still steps a frame.
        if (button == null || !go.activeInHierarchy || !button.interactable)
        {
            Output.WriteLine(path + ": no button to click");
            return;
        }
        EventSystem.PointerClick(go);
    }

    static void Pointer(string path, bool enter)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            Output.WriteLine(path + ": not shown");
        }
        else if (enter)
        {
            EventSystem.PointerEnter(go);
        }
        else
        {
            EventSystem.PointerExit(go);
        }
    }

    // "PATH: shown|hidden" and the text, colour or value it shows, or the volume it sounds at.
    public static string Show(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            return path + ": none";
        }
        // Each component found appends its own part, so one object can list several, for example
        // "Canvas/GameTimeText: shown text \"60.0s\"".
        string shown = path + ": " + (go.activeInHierarchy ? "shown" : "hidden");
        if (go.GetComponent<TMP_Text>() is TMP_Text tmp)
        {
            shown += " text \"" + tmp.text + "\"";
        }
        if (go.GetComponent<Text>() is Text text)
        {
            shown += " text \"" + text.text + "\"";
        }
        if (go.GetComponent<Slider>() is Slider slider)
        {
            // The format "0.###" keeps at most three decimals: 0.5 prints "0.5", 1 prints "1" and
            // 0.12345 prints "0.123".
            shown += " value " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
        }
        if (go.GetComponent<Image>() is Image image)
        {
            shown += " colour " + image.color + (image.enabled ? "" : " (off)");
        }
        if (go.GetComponent<AudioSource>() is AudioSource audio)
        {
            shown += " volume " + audio.volume.ToString("0.###", CultureInfo.InvariantCulture);
        }
        if (go.GetComponent<Button>() is Button button && !button.interactable)
        {
            shown += " not interactable";
        }
        return shown;
    }
}
