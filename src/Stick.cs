using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins this cube to same-coloured cubes it touches with FixedJoint2D, and keeps one chain list
/// that is shared by every cube in the chain.
/// </summary>
public class Stick : MonoBehaviour {
    bool noChain = true; // first time jointed

    int probability = 5; //probability to create Detonator
    int color; //color of CubeCollisions

    public GameObject detonatorVisual;
    public ParticleSystem connectChainVisual; //visual effect

    [HideInInspector] public bool isDetonator; //do we whant detonator

    FixedJoint2D joint; //2 object jointing
    public List<GameObject> chain; //creating chain
    public LineRenderer lineRenderer;

    private void Awake() {
        // Every later callback checks isActiveAndEnabled, so with stickMode off no joint is added
        // and chain is never created.
        enabled = GameRules.instance.stickMode;

        if (isActiveAndEnabled) {
            if (GetComponent<FixedJoint2D>() != null) //check for component
            {
                joint = GetComponent<FixedJoint2D>();
            } else {
                joint = gameObject.AddComponent<FixedJoint2D>();
                joint.enableCollision =
                    true; //if true, allow collision between jointed objects; if false, don't allow it
                // The first joint stays off until the first same-coloured contact gives it a
                // connectedBody.
                joint.enabled = false; //by default, enable joint = false;
            }
        }
    }

    private void Start() {
        if (isActiveAndEnabled) {
            // The int Random.Range excludes its max, so with probability 5 about one cube in five
            // becomes a detonator.
            if (Random.Range(0, probability) == 0) {
                detonatorVisual.SetActive(true); //update visuals
                isDetonator = true; //set detonator
            }

            // The colour is read once here, so CubeCollisions must have its colour by Start.
            color = GetComponent<CubeCollisions>().GetColor();
            chain = new List<GameObject>();
        }
    }

    //cube collision with another cube
    private void OnCollisionEnter2D(Collision2D collision) {
        if (isActiveAndEnabled) {
            if (collision.gameObject.CompareTag("Cube")) {
                if (collision.gameObject.GetComponent<CubeCollisions>().GetColor() == color) {
                    //if we didnt jointed cube yet
                    if (!chain.Contains(collision.gameObject)) {
                        MakeChain(collision.gameObject);
                    }

                    // is one of the chained cubes we are in cotact with were a detonator?
                    if (isDetonator) {
                        Detonate();
                        GetComponent<CubeCollisions>().SetOnDestroy(); //in next frame destroy
                    }
                }
            }
        }
    }


    //function to desotry whole chain
    private void Detonate() {
        for (int i = 0; i < chain.Count; i++) {
            GameObject chained = chain[i].gameObject;
            if (chained != null) {
                if (chained != this) {
                    chained.GetComponent<CubeCollisions>().SetOnDestroy();
                }
            }
        }
    }

    private void MakeChain(GameObject cube) {
        chain.Add(cube); //add cube to local chain

        connectChainVisual.Play(); //play visual effect

        // The first contact reuses the initial joint. Each later contact adds another
        // FixedJoint2D, so a cube ends up with one joint per cube it joined.
        if (noChain == true) {
            if (joint != null) {
                joint.enabled = true;
                joint.connectedBody = cube.GetComponent<Rigidbody2D>();
                noChain = false;
            }
        } else {
            if (joint != null) {
                joint =
                    gameObject.AddComponent<FixedJoint2D>(); // GetComponent<FixedJoint2D>() никогда не равно null, ссылается на созданный компонент
                joint.enableCollision =
                    true; //if true, allow collision between jointed objects; if false, don't allow it
                joint.connectedBody = cube.GetComponent<Rigidbody2D>();
            }
        }

        ShareChainArray(cube);
    }

    private void ShareChainArray(GameObject cube) {
        // The other cube's Start must already have run, so that its chain list exists.
        List<GameObject> otherChain = cube.GetComponent<Stick>().chain;

        //getting chain from cube we have collision with and adding to local chain
        for (int i = 0; i < otherChain.Count; i++) {
            //we check chain because it can contain own cube that were addded right before this script,
            //that means we need to skip it 
            if (!chain.Contains(otherChain[i].gameObject)) {
                chain.Add(otherChain[i].gameObject);
            }
        }

        // getting our new chain and setting it to every Stick on cube in it
        for (int i = 0; i < chain.Count; i++) {
            GameObject curr = chain[i].gameObject;
            if (curr != null) {
                curr.gameObject.GetComponent<Stick>().chain = chain;
            }
        }
    }

    private void LateUpdate() { }

    private void DrawLine(Vector3 pos) {
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, pos);
    }
}
