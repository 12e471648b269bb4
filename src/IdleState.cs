/*
 * Holds the rider still: each fixed step eases the velocity toward zero, and stick movement or a
 * non-zero stick reading requests drive. A dash press requests dash, and bus collisions naming
 * this rider request stun. Enter hooks the input and bus handlers, and Cleanup, run from the base
 * Exit, removes the same set.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class IdleState : PlayerState
{
    private bool grounded;
    private Subscription<Collision> collisionEventSubscription;
    private Subscription<PlayerCollision> playerCollisionEventSubscription;

    public IdleState(PlayerStateMachine stateMachine, InputActionMap playerActions, float cooldown) : base(stateMachine, playerActions, cooldown)
    {    
    }

    public override void Enter()
    {
        // Takes the stick as it is on entry, so a stale value from an earlier visit does not send
        // the rider straight back to drive.
        steerInput = steer.ReadValue<Vector2>();
        steer.performed += OnSteer;
        steer.canceled += OnSteer;
        dash.performed += OnDash;

        collisionEventSubscription = EventBus.Subscribe<Collision>(_OnCollision);
        playerCollisionEventSubscription = EventBus.Subscribe<PlayerCollision>(_OnPlayerCollision);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        if (steerInput != Vector2.zero)
        {
            stateMachine.SetState(stateMachine.driveState);
        }
    }

    /// <summary>
    /// Each step removes fixedDeltaTime * acceleration of the remaining velocity. For example, 0.02
    /// * 5 removes 10%, so speed decays toward zero without reaching it exactly.
    /// </summary>
    public override void FixedUpdate()
    {
        // slow motion while idle
        stateMachine.rb.velocity = Vector3.Lerp(stateMachine.rb.velocity, Vector3.zero, Time.fixedDeltaTime * stateMachine.acceleration);
    }

    public override void Cleanup()
    {
        steer.performed -= OnSteer;
        steer.canceled -= OnSteer;
        dash.performed -= OnDash;

        EventBus.Unsubscribe(collisionEventSubscription);
        EventBus.Unsubscribe(playerCollisionEventSubscription);
    }

    // Functions for input events our state is subscribed to
    protected override void OnDash (InputAction.CallbackContext context)
    {
        stateMachine.SetState(stateMachine.dashState);
    }

    protected override void OnSteer (InputAction.CallbackContext context)
    {
        // Requests drive before storing the value, and a steer cancel lands here too. In that case
        // drive finds the stick released on entry and requests idle on its next fixed step. If the
        // round blocks the switch, the stored value keeps Update requesting drive.
        stateMachine.SetState(stateMachine.driveState);
        base.OnSteer(context);
    }

    private void _OnCollision (Collision e)
    {
        if (e.player == stateMachine.gameObject)
        {
            stateMachine.SetState(stateMachine.stunState);
        }
    }

    private void _OnPlayerCollision (PlayerCollision e)
    {
        if (e.nonDashingPlayer == stateMachine.gameObject)
        {
            stateMachine.SetState(stateMachine.stunState);
        }
    }
}
