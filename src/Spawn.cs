/*
 * Spawns the player's falling forms through one static instance. A random form is pre-built at
 * preSpawnPosition as waitingForm; SpawnForm moves it to the spawner, moves control from the
 * previous form to it and pre-builds the next one. FixedUpdate spawns when the GameRules spawn
 * rate elapses, or after 0.5 s when Space, SpawnFast or a re-enable asked for an early spawn and
 * any-time spawn is on. While a cube sits in the spawner's trigger, spawning is held back, and if
 * this lasts until loseTime the level is flagged lost.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    public static Spawn instance;
    public GameObject[] forms;

    private float time, shortDelay = 0.5f;
    GameObject waitingForm;
    GameObject controllingNow;
    public Transform preSpawnPosition;

    bool delaySpawn = false;
    bool earlySpawn = false;
    bool firstSpawn = true;

    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one GameRule???");
        }
        instance = this;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the first pre-spawn is left to Start; later enables build
        // a new waiting form and queue an early spawn.
        if (!firstSpawn)
        {
            time = 0;
            waitingForm = PreSpawn();
            earlySpawn = true;
        }
    }

    void Start()
    {
        time = 0;
        waitingForm = PreSpawn();
        firstSpawn = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            earlySpawn = true;
        }
    }

    void FixedUpdate()
    {
        time += Time.fixedDeltaTime;

        if (earlySpawn && time >= shortDelay && GameRules.instance.enableAnyTimeSpawn)
        {
            earlySpawn = false;
            StartSpawn();
        }

        // time keeps counting while spawning is held back, which lets StartSpawn compare it with
        // loseTime.
        if (time >= GameRules.instance.GetSpawnRate())
        {
            StartSpawn();
        }

    }

    public void SpawnFast()
    {
        earlySpawn = true;
    }

    private void StartSpawn()
    {
        if (!delaySpawn)
        {
            SpawnForm();
            AudioManager.instance.Play("Spawn");
            time = 0;
        }
        else
        {
            // With loseTime 5, a cube left in the trigger for 5 s marks the level lost.
            if (time >= GameRules.instance.loseTime)
            {
                GameRules.instance.levelLost = true;
                time = 0;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Cube")
        {
            delaySpawn = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Any object leaving the trigger clears the hold, not only cubes.
        delaySpawn = false;
    }

    private void SpawnForm()
    {
        if (controllingNow != null)
        {
            CubeColorControl script = controllingNow.GetComponent<CubeColorControl>();
            Control control = controllingNow.GetComponent<Control>();

            if (script != null)
            {
                script.TurnOffControlScriptForCubes();
            }
            else if (control != null)
            {
                control.enabled = false;
            }
        }


        if (waitingForm != null)
        {
            waitingForm.transform.position = transform.position;

            CubeColorControl script = waitingForm.GetComponent<CubeColorControl>();
            Control control = waitingForm.GetComponent<Control>();

            if (script != null)
            {
                script.TurnOnControlScriptForCubes();
            }
            else if (control != null)
            {
                control.enabled = true;
            }
            controllingNow = waitingForm;
        }
        waitingForm = PreSpawn();
    }

    private GameObject PreSpawn()
    {
        int i = Random.Range(0, forms.Length);
        return Instantiate(forms[i], preSpawnPosition.position, preSpawnPosition.rotation);
    }

    public void ResetTime()
    {
        time = 0;
    }

    public void ClearSpawnDelay()
    {
        delaySpawn = false;
    }

    public void DestroyLatestCubes()
    {
        Destroy(waitingForm);
        Destroy(controllingNow);
    }



}
