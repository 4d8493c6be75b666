using UnityEngine;

/// <summary>
/// While it touches an object tagged "Cube", that object is destroyed on each physics step of
/// contact.
/// </summary>
public class TetrisCube : MonoBehaviour {
    //if we roll over unsopawned gamezone cube - destroy it
    private void OnCollisionStay2D(Collision2D collision) {
        if (collision.gameObject != null) {
            if (collision.gameObject.tag == "Cube") {
                Destroy(collision.gameObject);
            }
        }
    }

    public GameObject tetrum;

    //when tetris mode ended making cube back in vanila form
    public void BackToOriginal() {
        Instantiate(tetrum, //instead of cube generating tetrum
                    transform.position, //it' position
                    Quaternion.identity); //and rotation
        Destroy(gameObject);
    }
}
