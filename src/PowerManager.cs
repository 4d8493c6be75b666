/*
 * Runs the slow-motion and tetris powers through one static instance. EnableSlowMoPower zeroes 2D
 * gravity, raises the lose time and switches post-processing. FixedUpdate then counts two seconds,
 * and BackToNormal restores the gravity and lose time captured in Start, so Start must run before
 * any power is used. The tetris meter grows through AddTetrumPowerPoints, is capped at 1 and is
 * shown in an Image fill; Left Shift starts tetris mode only when the meter is full.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;

public class PowerManager : MonoBehaviour
{
    public static PowerManager instance;

    public int slowMoProbability = 10;
    private float time;

    Vector2 normalGravity;
    float normalLoseTime;

    public GameObject normalPostProcess;
    PostProcessProfile normalPP;
    public PostProcessProfile slowMoPP;

    private bool powerWasUsed = false;
    PostProcessVolume managerPP;

    private float tetrisPower;
    private Image tetrisPowerFill;
    private Button tetrisPowerEnable;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one GameRule???");
        }
        instance = this;
    }

    void Start()
    {
        time = 0;
        normalGravity = Physics2D.gravity;
        normalLoseTime = GameRules.instance.loseTime;
        tetrisPowerFill = Assets.instance.assets[0].GetComponent<Image>();
        tetrisPowerEnable = Assets.instance.assets[1].GetComponent<Button>();
    }

    public void EnableSlowMoPower()
    {
        // Resetting the timer lets a second trigger during slow motion restart the two-second
        // window.
        time = 0;
        PostProcessingManager.instance.EnableSlowMo();
        Physics2D.gravity = new Vector2(0, 0);
        GameRules.instance.loseTime = 9999f;
        powerWasUsed = true;
    }

    void FixedUpdate()
    {
        if (powerWasUsed)
        {
            time += Time.fixedDeltaTime;
        }

        if (time >= 2f && powerWasUsed)
        {
            time = 0;
            BackToNormal();
            powerWasUsed = false;
        }
    }

    void Update()
    {
        // Read every frame, since a one-frame key press can fall between fixed steps. Needs an
        // exactly full meter; AddTetrumPowerPoints clamps to 1 so this is reachable.
        if (Input.GetKeyDown(KeyCode.LeftShift) && tetrisPower == 1f)
        {
            TetrisModeManager.instance.StartTetrisMode();
        }
    }

    void BackToNormal()
    {
        Spawn.instance.ResetTime();
        Physics2D.gravity = normalGravity;
        PostProcessingManager.instance.BackToNormal();
        GameRules.instance.loseTime = normalLoseTime;
    }

    public void AddTetrumPowerPoints(float power)
    {
        // Once the meter is full, further calls only enable the button; for example, 0.9 plus 0.2
        // sets the meter to 1, and the next call enables the button.
        if (tetrisPower == 1f)
        {
            tetrisPowerEnable.enabled = true;
        }
        else if ((tetrisPower + power) > 1f)
        {
            tetrisPower = 1f;
            UpdateTetrumFillMeter();
        }
        else
        {
            tetrisPower += power;
            UpdateTetrumFillMeter();
        }
    }

    public void ResetTetrumPower()
    {
        tetrisPower = 0;
        UpdateTetrumFillMeter();
    }

    private void UpdateTetrumFillMeter()
    {
        tetrisPowerFill.fillAmount = tetrisPower;
    }

    void OnDestroy()
    {
        // Physics2D.gravity is global, so restoring it here keeps zero gravity from carrying on
        // after this object is removed during slow motion.
        BackToNormal();
    }

}
