using UnityEngine;
//bottom green rectangle, it generates grid's cubes when we are in contact with spawned TetrisControl form
public class TetrisGrid : MonoBehaviour {
    public GameObject cube; //cube to spawn
    public bool isSpawned, wasTouched; //was Sawned on this object
    ContactFilter2D filter; //So rigidbody2D overlap collider do not colider with objects that uses TetrisControl script

    private void Start() {
        filter = new ContactFilter2D();
        // Only colliders on the "Cube" layer are counted.
        filter.SetLayerMask(
            LayerMask
               .GetMask("Cube"));
    }

    private void FixedUpdate() {
        Check();
    }

    void Check() {
        // OverlapCollider fills at most the buffer length and returns the count.
        Collider2D[] results = new Collider2D[5]; //5 because we have max 4 cubes on each object

        //if we hit with something
        if (GetComponent<Collider2D>().OverlapCollider(filter, results) >= 1) {
            if (results[0].gameObject != null)
            {
            }
        }
    }

    /// <summary>
    /// Each cell fills only once. The first "Cube"-tagged collider in its trigger is replaced by a
    /// spawned cube that is registered in the manager's grid.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision) {
        if (collision != null) {
            if (isSpawned == false) //if hit us but not spawned yet
            {
                if (collision.gameObject.tag == "Cube") //get ONLY girdzone cube
                {
                    // Set before spawning, so later trigger stays do not spawn a second cube here.
                    isSpawned = true;

                    Destroy(collision.gameObject); //destroy previos gamezone cube

                    var obj = Instantiate(cube, //spawn cube
                                          transform.position, //it's position
                                          Quaternion.identity); //and rotation

                    // The cube's rounded position becomes its grid index, so this cell must sit at
                    // whole units.
                    TetrisModeManager.instance.AddOneToGrid(obj.transform); //add cube to our tetris grid
                }
            }
        }
    }
}
