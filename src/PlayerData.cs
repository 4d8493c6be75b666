/*
 * Serializable pair of a saved level index and a score, set through its constructor.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public int curLevel;
    public int score;

    public PlayerData(int level, int score)
    {
        this.curLevel = level;
        this.score = score;
    }
}
