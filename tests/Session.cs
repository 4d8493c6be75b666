using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game from the start, with a temporary save folder and the console captured.
public sealed class Session : IDisposable
{
    public readonly string data = Path.Combine(Path.GetTempPath(), "cubes-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Session(string player = null, string settings = null)
    {
        Directory.CreateDirectory(data);
        if (player != null) File.WriteAllText(Path.Combine(data, "player.ax"), player);
        if (settings != null) File.WriteAllText(Path.Combine(data, "settings.ax"), settings);
        Console.SetOut(output);
        Program.Boot(data);
    }

    // A session that continues a save of the given level: the level scene is running.
    public static Session AtLevel(int level, int seed)
    {
        var s = new Session($"{{\"curLevel\":{level},\"score\":0}}");
        s.Do("seed " + seed, "click StartGame.Continue", "wait 1.9");
        Assert.Equal(level, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        return s;
    }

    public string Log => output.ToString();

    // Runs the commands and returns what they printed.
    public string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var c in commands) Program.Command(c);
        return output.ToString().Substring(from);
    }

    public string Show() => Do("show");

    // Runs the game until the condition holds, a second at most at a time.
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (condition()) return true;
            Do("wait 0.1");
        }
        return condition();
    }

    public string Read(string file) => File.ReadAllText(Path.Combine(data, file));

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        Directory.Delete(data, true);
    }
}
