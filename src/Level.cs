/*
 * Editor-created asset describing a level; GameRules reads its type, score goal, survive time in
 * two-second ticks, spawn rate, sticky flag and colour count.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "New Level", menuName = "Levels/" + "NewLevel")]

public class Level : ScriptableObject
{
    public string name = "New level";

    public LevelType levelType = LevelType.Scores;

    public int score;

    public int time;

    public float spawnRate = 5f;

    public float timeToDestroy = 1f;
    public bool stickyMode = false;

    public int colorCount = 4;
}
