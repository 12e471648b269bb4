/*
 * Drives a Rigidbody from raw axis input and a jump button, and writes its whole velocity every
 * physics step. Update only records jump presses into a short buffer. OnCollisionStay refreshes a
 * grounded buffer while the body touches an upward-facing surface. FixedUpdate steers horizontal
 * velocity toward the input goal, applies curve-shaped gravity, and launches a jump only while
 * both buffers are positive. Both buffers count down each step, so a press just before landing or
 * just after leaving an edge still jumps.
 */
using UnityEngine;

public class ArrowKeyMovement : MonoBehaviour
{
    private Rigidbody rigid;

    [Header("Horizontal Properties")]
    public float maxSpeed = 5;
    public float acceleration = 35;
    public AnimationCurve accelerationMultiplierByDist;

    [Header("Vertical Properties")]
    public float jumpTime = 0.5f;
    public float jumpHeight = 2.5f;
    public float maxFallSpeed = 5;
    public float variableJumpCutoffSpeed = 1f;
    public AnimationCurve gravityModifierBySpeed;

    [Header("Misc Properties")] 
    public float groundedSlope = 0.75f;
    public float maxGroundedBuffer = 0.2f;
    public float maxJumpBuffer = 0.2f;

    /// <summary>
    /// A value above zero means the press or the ground contact happened within the last
    /// maxJumpBuffer or maxGroundedBuffer seconds.
    /// </summary>
    private float groundedBuffer;
    private float jumpBuffer;

    private bool allowMovement = true;


    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }


    // Update is called once per frame
    void Update()
    {
        // The press is caught per rendered frame because GetButtonDown may not be true during any
        // physics step, and the buffer carries it to FixedUpdate.
        if (Input.GetButtonDown("Jump")) {
            jumpBuffer = maxJumpBuffer;
            Debug.Log("Jump button pressed.");
        }
    }

    // Touching a surface whose normal points up more than groundedSlope counts as grounded for
    // maxGroundedBuffer seconds.
    void OnCollisionStay(UnityEngine.Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            if (contact.normal.y > groundedSlope)
            {
                groundedBuffer = maxGroundedBuffer;
            }
        }
    }

    void FixedUpdate() {
        Vector3 vel = rigid.velocity;
        
        float inputX = Input.GetAxisRaw("Horizontal");
        float inputY = Input.GetAxisRaw("Vertical");
        Vector3 velGoal = new Vector3(inputX, 0, inputY) * maxSpeed;

        float velDiffX = velGoal.x - vel.x;
        float velDiffY = velGoal.z - vel.z;

        // Distance to the goal, divided by maxSpeed, scales the acceleration: starting from rest
        // with full right input the distance is 1, so the acceleration is 35 times the curve's
        // value at 1.
        float frameAcceleration = acceleration *
                                  accelerationMultiplierByDist.Evaluate(
                                      Mathf.Sqrt(velDiffX * velDiffX + velDiffY * velDiffY) / maxSpeed);

        // Each axis moves toward its goal by at most frameAcceleration * deltaTime and never past
        // it, so near the goal the step shrinks to the exact remainder.
        Vector3 deltaVel = new Vector3(Mathf.Sign(velDiffX) * Mathf.Min(Mathf.Abs(velDiffX), frameAcceleration * Time.deltaTime), 0,
            Mathf.Sign(velDiffY) * Mathf.Min(Mathf.Abs(velDiffY), frameAcceleration * Time.deltaTime));
        vel = vel + deltaVel;

        // These two values make a jump peak at jumpHeight after jumpTime while the curve gives 1.
        // With the defaults, the launch speed is 2*2.5/0.5 = 10 and gravity is -2*2.5/0.25 = -20,
        // so the body stops rising after 0.5 s at 2.5 up. The curve is sampled at vertical speed
        // over launch speed: 1 at takeoff, 0 at the apex.
        float gravity = 2 * jumpHeight / jumpTime;
        float gravityScaleFactor = -2 * jumpHeight / (jumpTime * jumpTime);
        gravityScaleFactor *= gravityModifierBySpeed.Evaluate(vel.y / gravity); // We could just clamp this, but its fun.

        // Releasing jump while still rising faster than the cutoff multiplies gravity by five, so
        // short presses give short hops.
        if (!Input.GetButton("Jump") && vel.y > variableJumpCutoffSpeed) {
            gravityScaleFactor *= 5;
        }

        vel.y = vel.y + gravityScaleFactor * Time.deltaTime;
        vel.y = Mathf.Max(vel.y, -maxFallSpeed);

        // The launch comes after gravity and the fall clamp, so its speed is not cut within its
        // own step. Clearing both buffers lets one press give only one jump.
        if (jumpBuffer > 0 && groundedBuffer > 0)
        {
            vel.y = gravity;
            jumpBuffer = 0;
            groundedBuffer = 0;
            Debug.Log("Jumping.");
        }

        rigid.velocity = vel;

        // The buffers keep falling below zero after they expire, and only their sign is tested.
        jumpBuffer -= Time.deltaTime;
        groundedBuffer -= Time.deltaTime;
    }
}
