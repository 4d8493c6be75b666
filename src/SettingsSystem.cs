/*
 * Reads and writes the audio Setting as JSON in settings.ax under persistentDataPath. FirstLaunch
 * is true only while that file is missing, so the first ApplyAudio call ends first-launch status.
 * LoadSettings logs an error and returns null when the file is absent.
 */
using UnityEngine;
using System.IO;

public static class SettingsSystem
{
    public static void ApplyAudio(Setting setting)
    {
        string path = Application.persistentDataPath + "/settings.ax";

        File.WriteAllText(path, JsonUtility.ToJson(setting));
    }

    public static void GetLocation()
    {
        string path = Application.persistentDataPath + "/settings.ax";
        if (File.Exists(path))
        {
            Debug.Log(path);
        }
    }
    public static Setting LoadSettings()
    {
        string path = Application.persistentDataPath + "/settings.ax";
        if (File.Exists(path))
        {
            return JsonUtility.FromJson<Setting>(File.ReadAllText(path));
        }
        else
        {
            Debug.LogError("Settings not found! " + path);
            return null;
        }
    }
    public static bool FirstLaunch()
    {
        string path = Application.persistentDataPath + "/settings.ax";
        if (File.Exists(path))
        {
            return false;
        }
        return true;
    }
}
