/*
 * Stores progress as files in Application.persistentDataPath. The player's level and score go as
 * JSON into player.ax, and each level's high score goes as plain text into a file named after the
 * level number. Loading the player logs an error and returns null when no save exists.
 */
using UnityEngine;
using System.IO;

public static class ProgressSystem
{
    public static void SaveHighScore(int level, int score)
    {

        // Writes only when the score beats the stored one, so a lower result never overwrites it.
        if (score > LoadLevelHighScore(level))
        {
            string path = Application.persistentDataPath + "/" + level + "levelHighScore.ax";
            File.WriteAllText(path, score.ToString());
        }
    }
    public static void Save(int level, int score) {
        
        string path = Application.persistentDataPath + "/player.ax";

        PlayerData data = new PlayerData(level, score);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static bool NewPlayer()
    {
        string path = Application.persistentDataPath + "/player.ax";
        if (File.Exists(path))
        {
            return false;
        }
        return true;
    }

    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player.ax";
        if (File.Exists(path))
        {
            return JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
        }
        else
        {
            Debug.LogError("Save not found! " + path);
            return null;
        }
    }
    public static int LoadLevelHighScore(int level)
    {
        int score=0;
        string path = Application.persistentDataPath + "/" + level + "levelHighScore.ax";
        if (File.Exists(path))
        {
            string data = File.ReadAllText(path);
            if (data != null)
            {
                // A missing file or unparsable text yields 0, because TryParse sets the output to
                // 0 on failure.
                int.TryParse(data, out score);
            }

            
        }
       
        return score;
    }
}
