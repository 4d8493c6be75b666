// The start: does the engine player's part. It registers the scenes (menu = 0, levels = 1..3),
// runs frames and takes typed commands on standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : ".");
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Command(line);
        return 0;
    }

    // A fresh launch with its saves in dataDir: the menu is loaded and its first frame runs.
    public static void Boot(string dataDir)
    {
        Engine.Reset();
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = dataDir;
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame();
    }

    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime) && !Engine.quitRequested; i++) Engine.Frame();
    }

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float Seconds(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "wait": Frames(Seconds(1)); break;
                case "press": Input.Press(Key(words[1])); Engine.Frame(); Input.Release(Key(words[1])); break;
                case "hold": Input.Press(Key(words[1])); Frames(Seconds(2)); Input.Release(Key(words[1])); break;
                case "click": Click(words[1], words.Length > 2 ? words[2] : null); Engine.Frame(); break;
                case "show": Show(); break;
                case "seed": UnityEngine.Random.InitState(int.Parse(words[1])); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("commands: wait SECONDS | press KEY | hold KEY SECONDS | click Type.Method [arg] | show | seed N | quit"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("? " + line);
        }
    }

    // What a UI button, slider, toggle or dropdown would call on the scene's component.
    static void Click(string target, string arg)
    {
        var parts = target.Split('.');
        var component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[0]);
        var method = component?.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null)
        {
            Console.WriteLine("nothing to click: " + target);
            return;
        }
        if (Scenes.controls.TryGetValue(target, out var setControl))
        {
            setControl(arg);
            return;
        }
        var args = method.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try { method.Invoke(component, args); }
        catch (TargetInvocationException e) { Console.WriteLine($"Exception: {e.InnerException.GetType().Name}: {e.InnerException.Message}"); }
    }

    // Prints the screen: scene, texts, panels, cubes, power, sliders, dropdown, profile.
    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex} timeScale {Time.timeScale}");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != ""))
            Console.WriteLine($"text {t.name}: {t.text}");
        foreach (var go in Scenes.shown.Where(g => g.activeInHierarchy)) Console.WriteLine("shown " + go.name);
        var palette = new ColorList().colors;
        var cubes = UnityEngine.Object.FindObjectsOfType<MeshRenderer>()
            .Where(r => r.gameObject.CompareTag("Cube") || r.GetComponent<TetrisCube>() != null || r.GetComponent<Bomb>() != null)
            .OrderBy(r => Math.Round(r.transform.position.y)).ThenBy(r => r.transform.position.x);
        foreach (var r in cubes)
        {
            var p = r.transform.position;
            int colour = palette.IndexOf(r.material.color);
            string look = colour >= 0 ? ((CubeColors)colour).ToString() : r.material.name;
            string kind = r.GetComponent<TetrisCube>() != null ? "grid" : r.GetComponent<Bomb>() != null ? "bomb" : "cube";
            Console.WriteLine($"{kind} ({p.x:0.##}, {p.y:0.##}) {look}");
        }
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>()) Console.WriteLine($"power {image.fillAmount:0.##}");
        foreach (var s in UnityEngine.Object.FindObjectsOfType<Slider>()) Console.WriteLine($"slider {s.name} {s.value:0.##}");
        foreach (var d in UnityEngine.Object.FindObjectsOfType<TMP_Dropdown>())
            Console.WriteLine($"dropdown {d.name} {d.captionText} [{string.Join(" | ", d.options)}]");
        Console.WriteLine($"screen {Screen.currentResolution.width} x {Screen.currentResolution.height} fullscreen {Screen.fullScreen}");
        foreach (var v in UnityEngine.Object.FindObjectsOfType<PostProcessVolume>()) Console.WriteLine("profile " + v.profile.name);
        foreach (var p in UnityEngine.Object.FindObjectsOfType<Paralax>()) Console.WriteLine($"background x {p.transform.position.x:0.##}");
    }
}
