using UnityEngine;

/// <summary>
/// Keeps one form waiting at preSpawnPosition. Each spawn moves that form here and pre-spawns the
/// next.
/// </summary>
public class SpawnTetris : MonoBehaviour {
    public GameObject[] forms; //array of all gameObjects we can spawn
    GameObject firstForm;
    GameObject waitingForm;
    GameObject controllingNow;

    public Transform preSpawnPosition;

    private void Start() {
        waitingForm = PreSpawn(); //spawn 1 object in advance
    }

    //first spawn or next spawn
    public void SpawnTetrisForm() {
        // The very first call instantiates a fresh form, so the waiting form is first used on the
        // second call.
        if (firstForm == null) {
            int i = Random.Range(0, forms.Length);
            firstForm =
                Instantiate(forms[i], //Spawn new object
                            transform.position, //current position
                            Quaternion.identity); //no rotation
        } else {
            SpawnForm();
        }
    }

    //spawn in advance
    GameObject PreSpawn() {
        int i = Random.Range(0, forms.Length);

        var obj =
            Instantiate(forms[i],
                        preSpawnPosition.position, //position in preSpawnPosition
                        preSpawnPosition.rotation); //pre spawn object has same rotation

        // A disabled component's Start is deferred until it is enabled, so the overlap check in
        // TetrisControl.Start runs only at the spawn point.
        obj.GetComponent<TetrisControl>().enabled = false; //disable its movement so it dos not fall prior spawning 

        return obj;
    }

    //actually spawn form (instead of preSpawned)
    void SpawnForm() {
        if (waitingForm != null) {
            waitingForm.transform.position = transform.position;

            TetrisControl tetrisControl = waitingForm.GetComponent<TetrisControl>();

            if (tetrisControl != null) {
                tetrisControl.enabled = true; //enabling movement
            }

            //update
            controllingNow = waitingForm;
        }

        //spawning another form and saving them for next spawn
        waitingForm = PreSpawn();
    }

    /// <summary>
    /// The waiting form and the controlled form are destroyed together with the spawner.
    /// </summary>
    private void OnDestroy() {
        Cleanup();
    }

    void Cleanup() {
        Destroy(waitingForm);
        Destroy(controllingNow);
    }
}
