/*
 * Plays the assigned particle effect when this object is hit by an object tagged Cube whose
 * Control component is active and enabled.
 */
using UnityEngine;

public class BottomGamezoneParticles : MonoBehaviour {
    public ParticleSystem particles;

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject != null) {
            if (collision.gameObject.CompareTag("Cube")) {
                var control = collision.gameObject.GetComponent<Control>();

                if (control != null && control.isActiveAndEnabled) {
                    particles.Play();
                }
            }
        }
    }
}
