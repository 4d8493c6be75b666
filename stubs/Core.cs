// Stand-in for the engine: time, input fed by the start, random numbers, the console log, JSON,
// the application, the display and scene management.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { None, A, D, E, F, S, T, W, Space, Escape, LeftShift, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        internal static void Reset() { held.Clear(); down.Clear(); }

        // The start presses a key: down for the frame it goes down in, held until released.
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void Release(KeyCode key) => held.Remove(key);
        internal static void EndFrame() => down.Clear();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static float GetAxisRaw(string axis)
        {
            bool plus, minus;
            if (axis == "Horizontal") { plus = GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D); minus = GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A); }
            else if (axis == "Vertical") { plus = GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W); minus = GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S); }
            else throw new ArgumentException("Input Axis " + axis + " is not setup.");
            return (plus ? 1 : 0) - (minus ? 1 : 0);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        // The maximum is excluded.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);

        // Like the engine, no constructor runs: the fields are filled into a blank object.
        public static T FromJson<T>(string json)
        {
            var obj = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            JsonConvert.PopulateObject(json, obj);
            return obj;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static void Quit() => Engine.quitRequested = true;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    // A display stand-in: a short list of modes; nothing is shown.
    public static class Screen
    {
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static Resolution currentResolution = resolutions[2];
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
            fullScreen = fullscreen;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.scenes.Count;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        // The scene changes at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
