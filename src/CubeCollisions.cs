/*
 * Handles one cube's matching and removal. Unless sticky mode is on, four side colliders look for
 * touching cubes of the same colour index on each physics step. A cube with matches on two sides
 * marks itself and both neighbours, and a marked cube passes the mark to the same-colour cubes it
 * touches, so a connected group clears in a chain. A marked cube plays its destroy animation and
 * is destroyed after timeToDestroy. Shortly before that, it runs its spawn-delay clearing, sound,
 * particles and score once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CubeCollisions : MonoBehaviour
{

    private int color;
    private bool destroyTrigger = false;
    private bool chainTrigger = false;
    private bool stickMode;
    private float time = 0f;
    GameObject rightNeighbor;
    GameObject leftNeighbor;
    GameObject upNeighbor;
    GameObject downNeighbor;
    public Collider2D hitR = null;
    public Collider2D hitL = null;
    public Collider2D hitUp = null;
    public Collider2D hitDown = null;
    ContactFilter2D filter;
    ContactFilter2D crushFilter;
    bool leftTouching;
    bool rightTouching;
    bool upTouching;
    bool downTouching;
    CubeColorControl parent;
    Animator anim;
    public GameObject particle;
    AudioManager audioManager;
    private FixedJoint2D joint2D;
    public ParticleSystem connectChainVisual;


    private bool addScoreSingle = true;
    private float timeToDestroy=2f;

    void Awake()
    {
        // A random placeholder in 0 to 999999, so an ungrouped cube almost never matches;
        // CubeColorControl.SetColor later replaces it with a palette index, which ParticleEffect
        // relies on.
        color = UnityEngine.Random.Range(0,1000000);
        parent = gameObject.GetComponentInParent<CubeColorControl>();
        filter = new ContactFilter2D();
        filter.SetLayerMask(LayerMask.GetMask("Cube"));
        anim = gameObject.GetComponent<Animator>();
        audioManager = FindObjectOfType<AudioManager>();
        joint2D = gameObject.GetComponent<FixedJoint2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
       
        timeToDestroy = GameRules.instance.timeToDestroy;
        stickMode = GameRules.instance.stickMode;
        if (joint2D != null)
        {
            // The same value serves as break force and break torque for this cube's joint; when
            // the joint breaks, OnJointBreak2D plays the chain visual.
            joint2D.breakForce = GameRules.instance.breakForce;
            joint2D.breakTorque = GameRules.instance.breakForce;
        }
    }
    public void OnJointBreak2D(Joint2D joint)
    {
        connectChainVisual.Play();
    }
    void OnDestroy()
    {
        // The group counts its destroyed cubes, and goes once all of them have reported.
        if (parent != null)
        {
            parent.CallOnDestroy();
        }
    }
    void FixedUpdate()
    {

        if (destroyTrigger)
        {

            // Runs on every step while the cube is marked; addScoreSingle makes the delayed
            // scoring coroutine start only once.
            Destroyer();
         
        }
       
        // In sticky mode no matching is done here; otherwise neighbours are refreshed every step,
        // so a match is found as soon as cubes settle against each other.
        if (!stickMode)
        {
            rightNeighbor = HitCheck(hitR, out rightTouching);
            leftNeighbor = HitCheck(hitL, out leftTouching);
            upNeighbor = HitCheck(hitUp, out upTouching);
            downNeighbor = HitCheck(hitDown, out downTouching);


            CheckForMatch();
        }


    }
    private void Destroyer()
    {
        anim.SetBool("startDestroy", true);
        Destroy(gameObject, timeToDestroy);
        if (addScoreSingle)
        {
            // The 0.1 s margin is what keeps the coroutine ahead of the destroy; with the default
            // 1 s delay it fires at 0.9 s.
            StartCoroutine(ExecuteAfterTime(timeToDestroy-0.1f));
            addScoreSingle = false;
        }

    }
    
    
    void CheckForMatch()
    {
        // Each test needs two different sides touching same-colour cubes that are distinct
        // objects, so this cube plus two others form a line or an L of three. One cube touching
        // two sides at once does not count.
        if ((leftTouching) && (upTouching) && (leftNeighbor != upNeighbor))
        {
     
            destroyTrigger = true;
            // The neighbour references are non-null here because the flags are only true when
            // HitCheck returned a neighbour.
            leftNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            upNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

        if ((leftTouching) && (rightTouching) && (leftNeighbor != rightNeighbor))
        {
      
            destroyTrigger = true;
            leftNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            rightNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

        if ((leftTouching) && (downTouching) && (leftNeighbor != downNeighbor))
        {
    
            destroyTrigger = true;
            leftNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            downNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

        if ((upTouching) && (rightTouching) && (upNeighbor != rightNeighbor))
        {
      
            destroyTrigger = true;
            upNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            rightNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

        if ((upTouching) && (downTouching) && (upNeighbor != downNeighbor))
        {
    
            destroyTrigger = true;
            upNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            downNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

        if ((rightTouching) && (downTouching) && (rightNeighbor != downNeighbor))
        {
    
            destroyTrigger = true;
            downNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
            rightNeighbor.GetComponent<CubeCollisions>().SetOnDestroy();
        }

    }


    

    GameObject HitCheck(Collider2D hit, out bool isTouching)
    {
        // Returns the first overlapping cube that is not this one and whose colour index equals
        // this one's. When nothing matches, isTouching is false but the last overlap examined, or
        // null, is still returned, so callers must go by the flag. Every overlap on the Cube layer
        // is expected to carry CubeCollisions.
        GameObject neighbor=null;
        // Up to five overlaps are examined; the first same-coloured one is the neighbour.
        Collider2D[] contactResult = new Collider2D[5];
        int n = hit.OverlapCollider(filter, contactResult);
        
        
        for (int i = 0; i < n; i++)
        {
            
            neighbor = contactResult[i].gameObject;
            int neighborColor = neighbor.GetComponent<CubeCollisions>().GetColor();
            
            if ((color == neighborColor) && (gameObject != neighbor))
            {
                // An already marked cube marks each same-colour neighbour it finds, and those
                // cubes do the same on their next step.
                if (destroyTrigger)
                {
             
                    neighbor.GetComponent<CubeCollisions>().SetOnDestroy();
                }
                isTouching = true;

                return neighbor;
            }
        }
        isTouching = false;
        return neighbor;
    }
    private IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        // Order matters: spawn delay cleared, sound, particles, then score all run before the
        // object is gone.
        Spawn.instance.ClearSpawnDelay();
        PlaySound();
        ParticleEffect();
        
        AddScore();
    }
    void PlaySound()
    {
        audioManager.Play("bam");
        PitchUp();
    }
    void PitchUp()
    {
        AudioManager.instance.cubeDestroyPitch += 0.05f;
        audioManager.Pitch("bam", AudioManager.instance.cubeDestroyPitch);
        
    }
    void ParticleEffect()
    {
       // The effect reads this colour as an index into ColorList, so it must be a palette index by
       // now.
       var effect= Instantiate(particle, transform.position, Quaternion.identity);
        effect.GetComponent<OffScreenDestroyer>().SetColor(color);
    }
    void AddScore()
    {
        ScoreSystem.instance.SetDestroyedColorCounter(color);
        ScoreSystem.instance.SetScore(1);
    }
    public void SetColor(int col)
    {
        color = col;
    }
    public int GetColor()
    {
        return color;
    }
    public bool GetDestroyTrigger()
    {
        return destroyTrigger;
    }
    public void SetOnDestroy()
    {
        destroyTrigger = true;
    }
}
