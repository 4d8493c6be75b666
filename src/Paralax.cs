/*
 * Scrolls the object left by parallaxSpeed on each fixed step once more than 0.01 s has built up,
 * and snaps it back to its starting x after it passes restartPosition.
 */
using UnityEngine;

public class Paralax : MonoBehaviour
{
    float startPosition;
    public float restartPosition = -52;
    public float parallaxSpeed = 0.1f;
    float distance;
    float time;

    void Start()
    {
        startPosition = transform.position.x;
        distance = startPosition;
    }

    private void FixedUpdate()
    {
        time += Time.fixedDeltaTime;
        if (time > 0.01f)
        {
            time = 0f;
            distance -= parallaxSpeed;
            transform.position = new Vector3(distance, transform.position.y, transform.position.z);

            if (distance < restartPosition)
            {
                distance = startPosition;
            }
        }
    }
}
