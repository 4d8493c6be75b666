/*
 * Tracks level score, a combo-based big score and per-colour destroy counts, and ends the level
 * when the goal is reached. Each SetScore(1) call adds to comboScore, updates the multiplier,
 * awards 5 times the multiplier to bigScore, feeds the tetris meter and resets a two-second timer.
 * When two seconds pass with no such hit, FixedUpdate pays a bonus tier based on comboScore and
 * clears the combo and the multiplier. In scores mode the level ends when score reaches goal, and
 * in one-cube mode when the tracked colour's count does; EndLevel acts once and sets
 * levelCompleted four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ScoreSystem : MonoBehaviour
{
    public static ScoreSystem instance;
    public TextMeshProUGUI bonus;
    public TextMeshProUGUI bonusName;
    public TextMeshProUGUI bonusCounter;

    public GameObject multiplierUI;
    TextMeshProUGUI multiplierText;

    public GameObject levelCompletedGm;

    int score;
    int goal;
    int leftTillGoal;
    int bigScore;

    private int multiplier = 1;

    public bool oneCubeMode;
    public bool scoresMode;
    public bool surviveMode;

    int[] colors;
    int color;

    private bool levelEnded;
    private float time;
    private int comboScore;
    private Animator comboCounter, cameraAnim;
    private AudioManager audioManager;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one ScoreSystem???");
        }
        instance = this;
    }

    void Start()
    {
        // One counter for each CubeColors member, indexed by the enum's int value.
        int count = System.Enum.GetNames(typeof(CubeColors)).Length;
        colors = new int[count];
        comboCounter = bonusCounter.GetComponent<Animator>();
        cameraAnim = FindObjectOfType<Camera>().GetComponent<Animator>();
        audioManager = FindObjectOfType<AudioManager>();
        multiplierText = multiplierUI.GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        // Pressing T adds 5 to the combo and half a tetris meter, without changing score or
        // resetting the two-second timer.
        if (Input.GetKeyDown(KeyCode.T))
        {
            comboScore += 5;
            PowerManager.instance.AddTetrumPowerPoints(0.5f);
            ShowBonusCounter();
        }
    }


    private void FixedUpdate()
    {
        time += Time.fixedDeltaTime;
        if (time >= 2f)
        {
            // Tiers are checked from the highest down, so only the best one pays; a combo of 27
            // pays 15, and a combo under 10 pays nothing but is still cleared. These SetScore
            // values are not 1, so they add to score without feeding the combo.
            if (comboScore >= 50)
            {
                SetScore(50);
                AudioManager.instance.Play("Limitless");
                ShowBonus(50, "LIMITLESSS");
            }
            else if (comboScore >= 30)
            {
                SetScore(20);
                AudioManager.instance.Play("What");
                ShowBonus(20, "WHAAATTT");
            }
            else if (comboScore >= 25)
            {
                SetScore(15);
                AudioManager.instance.Play("Super");
                ShowBonus(15, "Super");
            }
            else if (comboScore >= 20)
            {
                SetScore(10);
                AudioManager.instance.Play("Amazing");
                ShowBonus(10, "Amazing");
            }
            else if (comboScore >= 15)
            {

                SetScore(8);
                AudioManager.instance.Play("Nice");
                ShowBonus(8, "Nice");
            }
            else if (comboScore >= 10)
            {
                SetScore(5);
                AudioManager.instance.Play("Good");
                ShowBonus(5, "Good");
            }
            // The counter reset reads comboScore before it is zeroed, so the Zero animation and
            // pitch reset only play when a combo existed.
            ResetBonusCounter();
            time = 0;
            comboScore = 0;
            NoMultiplier();
        }
    }

    private void ShowBonus(int value, string name)
    {
        bonus.SetText("+" + value);
        bonusName.SetText(name);
        bonusName.GetComponent<Animator>().Play("BonusName");
    }

    private void ShowBonusCounter()
    {
        bonusCounter.SetText(comboScore.ToString());
        comboCounter.Play("AddPoints");

    }

    private void ResetBonusCounter()
    {
        if (comboScore > 0)
        {
            comboCounter.Play("Zero");
            PitchReset();
        }
        bonusCounter.SetText("0");
    }

    public int GetBigScore()
    {
        return bigScore;
    }

    public int GetScore()
    {
        return score;
    }

    public int GetGoal()
    {
        return goal;
    }

    private void ComboTextRefresh()
    {
        multiplierText.SetText(multiplier + "X");
        multiplierUI.GetComponent<Animator>().Play("Combo");
    }

    private void SetMultiplier()
    {
        // The multiplier rises every 5 hits, so a combo of 12 gives 3X; below 5 it falls to 1
        // without refreshing the label.
        if (comboScore >= 20)  // 20
        {
            SetMultiplier(5);
        }
        else if (comboScore >= 15)  // 15
        {
            SetMultiplier(4);
        }
        else if (comboScore >= 10)  // 10
        {
            SetMultiplier(3);
        }
        else if (comboScore >= 5)   // 5
        {
            SetMultiplier(2);
        }
        else
        {
            multiplier = 1;
        }
    }

    private void NoMultiplier()
    {
        multiplierText.SetText("");
        multiplierUI.SetActive(false);
    }

    private void SetMultiplier(int value)
    {
        // Returning early on an unchanged value keeps the Combo animation from replaying on every
        // hit.
        if (value == multiplier)
        {
            return;
        }
        multiplierUI.SetActive(true);
        multiplier = value;
        ComboTextRefresh();
    }

    public void SetScore(int value)
    {
        if (value == 1)
        {
            comboScore += 1;
            SetMultiplier();
            // The multiplier is updated before it is used, so the hit that brings the combo to 5
            // already earns 5 x 2 = 10.
            bigScore += value * 5 * multiplier;
            PowerManager.instance.AddTetrumPowerPoints(0.02f * multiplier);
            time = 0;
            ShowBonusCounter();
            cameraAnim.Play("CameraShake");
        }
        score += value;

        leftTillGoal = goal - score;
        GameRules.instance.score.SetText(leftTillGoal.ToString());
        GameRules.instance.bigScore.SetText(bigScore.ToString());

        if (scoresMode && score >= goal)
        {
            GameRules.instance.score.SetText("0");
            EndLevel();
        }

        if (oneCubeMode)
        {
            // In this mode the shown number is the tracked colour's remaining count, which
            // replaces the leftTillGoal text set above.
            GameRules.instance.score.SetText((goal - colors[color]).ToString());
            if (colors[color] >= goal)
            {
                EndLevel();
            }
        }

    }

    // For one color mode
    public void SetColorForOneColorMode(int color)
    {
        this.color = color;
    }

    public void SetDestroyedColorCounter(int colorNumber)
    {
        // colorNumber must be a valid CubeColors index, or the array access throws.
        colors[colorNumber] += 1;
    }

    public int[] GetDestroyedColorStatistics()
    {
        // Returns the live array, so callers also see counts added later.
        return colors;
    }

    public void SetGoal(int value)
    {
        goal = value;
    }

    private void EndLevel()
    {
        // levelEnded stops later goal hits from replaying the panel and restarting the coroutine.
        if (!levelEnded)
        {
            levelCompletedGm.SetActive(true);
            levelCompletedGm.GetComponent<Animator>().Play("LevelCompleted");

            GameRules.instance.StopSpawner();

            StartCoroutine(ExecuteAfterTime(4f));
            levelEnded = true;
        }
    }

    public void PitchReset()
    {
        audioManager.Pitch("bam", 0.6f);
        AudioManager.instance.cubeDestroyPitch = 0.6f;
    }

    private IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        levelCompletedGm.SetActive(false);
        GameRules.instance.levelCompleted = true;
    }
}
