/*
 * Turns a bomb into a delayed blast once it touches an object tagged Cube. The collision sets the
 * exploding flag, schedules the bomb's own removal and starts a coroutine timed just before that
 * removal. The coroutine runs Explode, which marks cubes inside the radius and pushes cubes within
 * twice the radius, and then spawns a particle effect given the black colour index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public float radius = 1f;
    public GameObject particle;
    bool exploding = false;

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first touch starts the explosion; later touches before removal do nothing.
        if (collision.gameObject.tag == "Cube" && !exploding)
        {
            StartDestroyProcess();
        }
    }

    private void StartDestroyProcess()
    {
        exploding = true;
        Destroy(gameObject, GameRules.instance.timeToDestroy);
        // The coroutine waits 0.1 s less than the Destroy delay above, so the blast runs while the
        // bomb still exists; with timeToDestroy 1.5 it fires at 1.4 s and removal follows at 1.5
        // s.
        StartCoroutine(ExecuteAfterTime(GameRules.instance.timeToDestroy - 0.1f));
    }

    private void ParticleEffect()
    {
        Instantiate(particle, transform.position, Quaternion.identity).GetComponent<OffScreenDestroyer>().SetColor((int)CubeColors.Black);
    }

    private void Explode()
    {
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

        // Cubes in the inner circle are found again here, so they are both marked and pushed.
        Collider2D[] pushedCubes = Physics2D.OverlapCircleAll(transform.position, radius * 2f);
        foreach (Collider2D cube in pushedCubes)
        {
            if (cube.gameObject.tag == "Cube")
            {
                Rigidbody2D body = cube.gameObject.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    // Each cube is pushed away from the bomb, by twice its offset from it.
                    body.AddForce((cube.transform.position - transform.position) * 2f, ForceMode2D.Impulse);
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
