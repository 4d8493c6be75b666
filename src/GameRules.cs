/*
 * Holds the tuning values other scripts read and runs the level flow. Start loads the saved level
 * number, shows it, and applies the matching Level asset in survive or score mode. Other code
 * raises levelCompleted or levelLost, and FixedUpdate handles each flag by freezing time, stopping
 * spawning and showing the win or lose screen. A win also records a high score. ColorList is the
 * shared palette that all cube colour indices refer to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameRules : MonoBehaviour
{
    public static GameRules instance;

    //other variables

    [HideInInspector]
    public float loseTime = 3f;
    private float time;
    private int surviveTime;
    private bool surviveMode;
    public float powerSpeedDown = -30f;
    public float rotateSpeed = 5f;
    public float controlSpeed = 20f;
    public float timeToDestroy = 1f;
    [HideInInspector]
    public int colorCount=4;

    public float breakForce = 2000f;
    [HideInInspector]
    public int boundRow =7;
    [HideInInspector]
    public int boundHeight = 13;

    //SpawnerVariables

    private float spawnRate;

    [HideInInspector]
    public bool stickMode = false;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one GameRule???");
        }
        instance = this;
    }

    //levelVariables
    [HideInInspector]
    public bool levelCompleted = false;

    [HideInInspector]
    public bool levelLost = false;

    public int currentLevel;
    
    // Start is called before the first frame update
    void Start()
    {
        
        time = 0;
       
        SetCurrentLevel();
        // Saved levels are numbered from 1 while the list is indexed from 0, so level 3 uses
        // levels[2].
        StartLevel(currentLevel - 1);
        
    }

    // Change spawner rules here
    void SetLevelRules(Level level)
    {
        spawnRate = level.spawnRate;
        
        // Other scripts read stickMode and colorCount from here rather than from the Level asset.
        stickMode = level.stickyMode;
        colorCount = level.colorCount;
    }

    // Update is called once per frame
    void FixedUpdate()
    {

        // Each flag is cleared after it is handled, so a result is processed once. Setting
        // Time.timeScale to 0 also stops FixedUpdate until the scale is restored.
        if (levelCompleted)
        {
            ProcessLevelWin();
            levelCompleted = false;
        }

        if (levelLost)
        {
            ProcessLevelLost();
            levelLost = false;
        }
        //Survive mode
        if (surviveMode)
        {
            time += Time.fixedDeltaTime;

            // Each 2 s of fixed time takes one off surviveTime, so a level time of 30 lasts 60
            // seconds.
            if (time >= 2f)
            {
                 time = 0;
                SurviveTimeCounter();
            }

        }
    }

    [SerializeField]
    List<Level> levels;

    [HideInInspector]
    public bool enableAnyTimeSpawn = false;
    void StartLevel(int level)
    {
        // An index past the end of the list only logs, and no level rules are applied.
        if (levels.Count - 1 >= level)
        {
            Level levelAsset = levels[level];
            SetLevelRules(levelAsset);

            switch (levelAsset.levelType) {
                case LevelType.Survive:
                    Debug.Log("Level mode " + LevelType.Survive);
                    SurviveMode(levelAsset.time);
                    break;

          

                // SurviveAndScore applies the level's rules but sets up no goal or timer.
                case LevelType.SurviveAndScore:
                    Debug.Log("Level mode " + LevelType.SurviveAndScore);
                    break;

           
                case LevelType.Scores:
                    Debug.Log("Level mode " + LevelType.Scores);
                    ScoresMode(levelAsset.score);
                    break;
                default:
                    Debug.Log("very wrong"); break;

            }
        }
        else
            Debug.Log("Big error or Game Done");
    }
    public TextMeshProUGUI score;
    public TextMeshProUGUI goalText;
    public TextMeshProUGUI level;
    void SetCurrentLevel()
    {
        PlayerData data = ProgressSystem.LoadPlayer();
        currentLevel = data.curLevel;
        level.SetText("Lv 1-" + currentLevel);
    }
    void SurviveTimeCounter()
    {

        surviveTime--;
        // Reaching zero wins at once; the display shows the remaining count only while it is above
        // zero.
        if (surviveTime <= 0)
        {
            ProcessLevelWin();
            
        }
        else
        {
            score.SetText(surviveTime.ToString());
        }
        

       
    }
    void SurviveMode(int time)
    {
        ScoreSystem.instance.surviveMode = true;
        surviveMode = true;
        
        goalText.SetText("Time to survive:");
        surviveTime = time;
    }


    void OneColorMode(Level level)
    {

    }
    void ScoresMode(int goalScore)
    {
        ScoreSystem.instance.scoresMode = true;

        goalText.SetText("Destroy " + goalScore + " cubes");
        ScoreSystem.instance.SetGoal(goalScore);
        ScoreSystem.instance.SetScore(0);
    }
    
    void ProcessLevelWin()
    {
        Debug.Log("Level completed");
        
       Time.timeScale = 0;
        StopSpawner();
        // play win menu
        gameWin.SetActive(true);
        HighScore();
    }


    public TextMeshProUGUI bigScore;
    public TextMeshProUGUI oldHighScore;
    public TextMeshProUGUI yourHighScore;
    public GameObject newHighScore;
   
    void HighScore()
    {
        // Read and saved under the level number, which need not be the scene's build index.
        int oldHigh = ProgressSystem.LoadLevelHighScore(currentLevel);
        int newHigh = ScoreSystem.instance.GetBigScore();
        oldHighScore.SetText(oldHigh.ToString());
        yourHighScore.SetText(newHigh.ToString());
        // The new-high badge shows only for a strict improvement, and SaveHighScore checks again
        // before writing.
        if (oldHigh < newHigh)
        {
            newHighScore.SetActive(true);
       
            ProgressSystem.SaveHighScore(currentLevel, ScoreSystem.instance.GetBigScore());
        }
      
    }
    void ProcessLevelLost()
    {
       
        Debug.Log("Level lost");
        Time.timeScale = 0;
        StopSpawner();
        // play lose menu
        gameLost.SetActive(true);
    }



    
    public GameObject gameWin;
    public GameObject gameLost;


    public void StopSpawner()
    {
        // Spawning is halted through a very large rate and by disabling any-time spawns;
        // GetSpawnRate hands the current rate to callers.
        spawnRate = 1000;
        enableAnyTimeSpawn = false;
    }
    public float GetSpawnRate()
    {
        return spawnRate;
    }

    void PlayTracks()
    {

    }
}

public class ColorList
{
    public List<Color> colors;

    /// <summary>
    /// Order matters: colour indices used by cubes and particles map into this list, 0 for red
    /// through 6 for magenta.
    /// </summary>
    public ColorList()
    {
        colors = new List<Color>()
        {
        Color.red,
        Color.green,
        Color.blue,
        Color.yellow,
        Color.gray,
        Color.black,
         Color.magenta
        };

    }
}
