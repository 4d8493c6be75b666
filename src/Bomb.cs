using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bomb that, on touching a cube, destroys nearby cubes and pushes cubes further out.
/// </summary>
public class Bomb : MonoBehaviour
{
    public float radius = 1f;
    public GameObject particle;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Cube")
        {
            StartDestroyProcess();
        }
    }

    private void StartDestroyProcess()
    {
        Destroy(gameObject, GameRules.instance.timeToDestroy);
        // Explosion runs 0.1 s before the bomb object is removed, so the coroutine still runs.
        StartCoroutine(ExecuteAfterTime(GameRules.instance.timeToDestroy - 0.1f));
    }

    private void ParticleEffect()
    {
        Instantiate(particle, transform.position, Quaternion.identity).GetComponent<OffScreenDestroyer>().SetColor(5);
    }

    private void Explode()
    {
        // Cubes within radius are marked for destruction.
        Collider2D[] cubes = Physics2D.OverlapCircleAll(transform.position, radius);
        foreach (Collider2D cube in cubes)
        {
            if (cube.gameObject.tag == "Cube")
            {
                CubeCollisions script = cube.gameObject.GetComponent<CubeCollisions>();
                if (script != null)
                {
                    script.SetOnDestroy();
                }
            }
        }

        // The push covers twice the radius.
        Collider2D[] cubes2 = Physics2D.OverlapCircleAll(transform.position, radius * 2f);
        foreach (Collider2D cube in cubes2)
        {
            if (cube.gameObject.tag == "Cube")
            {
                Rigidbody2D script = cube.gameObject.GetComponent<Rigidbody2D>();
                if (script != null)
                {
                    // Force is the bomb's world position times 2, so direction follows position,
                    // not cube offset.
                    script.AddForce(transform.position * 2f, ForceMode2D.Impulse);
                }
            }
        }
    }





    private IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        Explode();
        ParticleEffect();
    }


}
