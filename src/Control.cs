/*
 * Drives a cube's Rigidbody2D from player input. Update samples the raw axes every frame and quits
 * on E. FixedUpdate turns the stored values into forces and arrow-key torque at the physics rate.
 * Start reads the speeds from GameRules, so that instance must already exist.
 */
using UnityEngine;


public class Control : MonoBehaviour
{
    private float controlSpeed;
    private float drag = 0.2f;
    private float powerSpeedDown;
    private float gravity = 1f;
    private float rotateSpeed;
    Rigidbody2D rb;
    private float horizontalMove;
    private float verticalMove;

    // Start is called before the first frame update
    void Start()
    {
        // Drag of 0.2 on both linear and angular motion lets pushes and spins die out; gravity
        // scale 1 keeps the cube falling.
        rb = gameObject.GetComponent<Rigidbody2D>();
        rb.gravityScale = gravity;
        rb.angularDrag = drag;
        rb.drag = drag;
        controlSpeed = GameRules.instance.controlSpeed;
        rotateSpeed = GameRules.instance.rotateSpeed;
        powerSpeedDown = GameRules.instance.powerSpeedDown;
    }

    // Update is called once per frame
    void Update()
    {
        horizontalMove = Input.GetAxisRaw("Horizontal");
        verticalMove = Input.GetAxisRaw("Vertical");

        if (Input.GetKeyDown(KeyCode.E))
        {
            Application.Quit();
        }
    }
    private void FixedUpdate()
    {
        Move(horizontalMove,verticalMove);
       
        Spin();
        
    }
    void Move(float x, float y)
    {
       
        // Only the sign of each axis matters: positive x pushes right with controlSpeed and
        // negative pushes left. Up pushes by controlSpeed and down by powerSpeedDown, which with
        // the GameRules default of -30 pushes down harder than up pushes up.
        if (rb != null)
        {
            if (x > 0)
            {
              
                rb.AddForce(new Vector2(controlSpeed, 0));
            }
            if (x < 0)
            {
               
                rb.AddForce(new Vector2(-controlSpeed, 0));
            }
            if (y > 0)
            {
                rb.AddForce(new Vector2(0, controlSpeed));
            }
            if (y < 0)
            {
                rb.AddForce(new Vector2(0, powerSpeedDown));
            }
        }
    }
   
    void Spin()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            if (rb != null)
                rb.AddTorque(-rotateSpeed);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            if (rb != null)
            rb.AddTorque(rotateSpeed);
        }
    }

    
}
