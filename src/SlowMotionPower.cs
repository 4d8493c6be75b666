/*
 * Lets a yellow cube become a slow-motion trigger. Start reads the cube's colour from
 * CubeCollisions and, outside stick mode, may mark the cube and show its special particles.
 * FixedUpdate waits for the cube's destroy trigger and starts a coroutine only once. After the
 * delay, the coroutine enables the slow-motion power, plays its sound and pushes nearby cubes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Gives a yellow cube a 1-in-probability chance to trigger slow motion when destroyed.
/// </summary>
public class SlowMotionPower : MonoBehaviour
{
    public GameObject specialParticles;

    int color;
    int probability = 10;

    bool slowMoCube = false;
    bool powerEnabled = false;
    bool oneTimeEnabler = true;

    CubeCollisions cubeStatus;

    float radius = 2f;

    void Start()
    {
        cubeStatus = gameObject.GetComponent<CubeCollisions>();
        if (cubeStatus != null)
        {
            color = cubeStatus.GetColor();
        }


        probability = PowerManager.instance.slowMoProbability;
        // In stick mode the component disables itself, so FixedUpdate never runs and the cube
        // cannot trigger slow motion.
        if (GameRules.instance.stickMode)
        {
            this.enabled = false;
        }
        else
        {
            if (color == (int)CubeColors.Yellow)
            {
                // The integer Random.Range excludes its upper bound, so with probability 10 it
                // draws 0 to 9, and only 0 marks the cube.
                if (Random.Range(0, probability) == 0)
                {
                    specialParticles.SetActive(true);
                    slowMoCube = true;
                }
            }
        }

        
    }

    private void AddForce()
    {
        // The search radius is twice the 2-unit field, so cubes within 4 units are pushed.
        Collider2D[] cubes = Physics2D.OverlapCircleAll(transform.position, radius * 2f);
        foreach (Collider2D cube in cubes)
        {
            if (cube.gameObject.tag == "Cube")
            {
                Rigidbody2D body = cube.gameObject.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    // Each cube is pushed away from this one, by half its offset from it.
                    body.AddForce((cube.transform.position - transform.position) / 2f, ForceMode2D.Impulse);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (slowMoCube)
        {
            // oneTimeEnabler keeps the coroutine from starting again on later fixed steps while
            // the trigger stays set.
            if (cubeStatus.GetDestroyTrigger() && oneTimeEnabler)
            {
                StartCoroutine(ExecuteAfterTime(GameRules.instance.timeToDestroy - 0.2f));
                oneTimeEnabler = false;
            }
        }
    }

    private void EnablePower()
    {
        PowerManager.instance.EnableSlowMoPower();
    }

    private void PlaySound()
    {
        AudioManager.instance.Play("SlowMo");
    }

    private IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        EnablePower();
        PlaySound();
        AddForce();
    }
}
