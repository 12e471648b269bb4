/*
 * Moves the rider while the stick is held: each fixed step turns it toward the stick, eases the
 * rigidbody toward a stick-scaled top speed, leans the mesh, and requests idle once the stick
 * reads zero. Dash presses request dash, and bus collisions naming this rider request stun.
 * Cleanup runs from the base Exit and removes exactly what Enter adds, so the two lists must stay
 * matched or handlers pile up across repeated entries.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class DriveState : PlayerState
{
    private Subscription<Collision> collisionEventSubscription;
    private Subscription<PlayerCollision> playerCollisionEventSubscription;
    private Trail trail;

    public DriveState(PlayerStateMachine stateMachine, InputActionMap playerActions, float cooldown) : base(stateMachine, playerActions, cooldown)
    {
        
    }

    public override void Enter()
    {
        if (steer.IsPressed())
        {
            steerInput = steer.ReadValue<Vector2>();
        } else
        {
            steerInput = Vector2.zero;
        }

        trail = stateMachine.GetComponent<Trail>();

        steer.performed += OnSteer;
        steer.canceled += OnSteer;
        dash.performed += OnDash;

        collisionEventSubscription = EventBus.Subscribe<Collision>(_OnCollision);
        playerCollisionEventSubscription = EventBus.Subscribe<PlayerCollision>(_OnPlayerCollision);
    }

    public override void Exit()
    {
        // Clears the lean applied while driving, keeping pitch and yaw.
        stateMachine.meshTransform.rotation = Quaternion.Euler(stateMachine.meshTransform.eulerAngles.x, stateMachine.meshTransform.eulerAngles.y, 0);
        base.Exit();
    }

    public override void Update()
    {
        
    }

    public override void FixedUpdate()
    {
        // Turning rate follows stick tilt, so a half-tilted stick turns at half the rate.
        RotatePlayer(rotationSpeed: 10f * steerInput.magnitude);

        float nextMaxSpeed = stateMachine.maxSpeed;
        if (trail.stackOnTop)
        {
            // Carrying a stack lowers the cap toward half of maxSpeed as followers grow. With
            // maxSpeed 10 and 2 followers the cap is (10 - 5) * e^-1 + 5 ≈ 6.84, and with no
            // followers it stays 10.
            float minMaxSpeed = stateMachine.maxSpeed * 0.5f;
            nextMaxSpeed = (stateMachine.maxSpeed - minMaxSpeed) * Mathf.Exp(-0.5f * trail.FollowersCount()) + minMaxSpeed;
        }

        Vector3 targetVelocity = nextMaxSpeed * steerInput.magnitude * stateMachine.rb.transform.forward;
        // Each step closes a fixed share of the gap to the target. With fixedDeltaTime 0.02 and
        // acceleration 5 that share is 10%, and a product above 1 snaps straight to the target
        // because Lerp clamps it.
        stateMachine.rb.velocity = Vector3.Lerp(stateMachine.rb.velocity, targetVelocity, Time.fixedDeltaTime * stateMachine.acceleration);
        // A full right stick gives a roll of -10 degrees; Exit resets the roll to 0.
        stateMachine.meshTransform.rotation = Quaternion.Euler(stateMachine.meshTransform.eulerAngles.x, stateMachine.meshTransform.eulerAngles.y, steerInput.x * -10f);

        // control logic to drive to idle when no longer steering
        if (steerInput == Vector2.zero)
        {
            stateMachine.SetState(stateMachine.idleState);
        }
    }
    public override void Cleanup()
    {   
        // cleanup input actions 
        steer.performed -= OnSteer;
        steer.canceled -= OnSteer;
        dash.performed -= OnDash;
        
        // cleanup event subscriptions
        EventBus.Unsubscribe(collisionEventSubscription);
        EventBus.Unsubscribe(playerCollisionEventSubscription);
    }

    // Functions for input events our state is subscribed to
    protected override void OnDash (InputAction.CallbackContext context)
    {
        stateMachine.SetState(stateMachine.dashState);
    }

    // Functions for events our state is subscribed to
    private void _OnCollision (Collision e)
    {
        if (e.player == stateMachine.gameObject)
        {
            stateMachine.SetState(stateMachine.stunState);
        }
    }

    private void _OnPlayerCollision (PlayerCollision e)
    {
        // Only the rider that was not dashing is stunned.
        if (e.nonDashingPlayer == stateMachine.gameObject)
        {
            stateMachine.SetState(stateMachine.stunState);
        }
    }
}
