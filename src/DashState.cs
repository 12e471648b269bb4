using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Timed burst of forward impulse with a widened collider. It leaves for idle or drive when the
/// time is up or on a collision with the environment, and for stun when hit.
/// </summary>
public class DashState : PlayerState
{
    // cooldown and duration setups
    private float startTime;

    // This dash will need a knockback from ALL collisions
    private Subscription<Collision> collisionEventSubscription;
    private Subscription<PlayerCollision> playerCollisionEventSubscription;
    private Subscription<EnvironmentCollision> environmentCollisionSubscription;

    public float dashStrength = 1.5f;
    public float colliderSizeIncreaseWhenDashingX = 2f;
    public float colliderSizeIncreaseWhenDashingZ = 1.5f;

    // Constructor with variables, like the player steer to find dash button input etc.
    public DashState (PlayerStateMachine stateMachine, InputActionMap playerActions, float cooldown) : base(stateMachine, playerActions, cooldown)
    {
    }

    // Custom init logic here, or empty function if not needed, since we override the abstract class
    // We must publish our DashBegin event here.
    public override void Enter ()
    {
        // Steer is sampled once on entry and never updated during the dash, which keeps the turn
        // fixed for the whole dash.
        if (steer.IsPressed())
        {
            steerInput = steer.ReadValue<Vector2>();
        }
        else
        {
            steerInput = Vector2.zero;
        }

        collisionEventSubscription = EventBus.Subscribe<Collision>(_OnCollision);
        playerCollisionEventSubscription = EventBus.Subscribe<PlayerCollision>(_OnPlayerCollision);
        environmentCollisionSubscription = EventBus.Subscribe<EnvironmentCollision>(_OnEnvironmentCollision);
        EventBus.Publish(new DashBegin(stateMachine.gameObject));
        if (stateMachine.dropOil)
        {
            stateMachine.oilSystem.Play();
        }

        stateMachine.Effect?.StartEffect();
        // Grows the collider on entry; Exit divides by the same factors, so both must stay equal
        // and nonzero, or the size drifts with each dash.
        stateMachine.col.size = new Vector3(stateMachine.col.size.x * colliderSizeIncreaseWhenDashingX, stateMachine.col.size.y, stateMachine.col.size.z * colliderSizeIncreaseWhenDashingZ);
        startTime = Time.time;
    }

    // Exit logic here optional, this is where you reset modified state, StopCoroutines, etc.
    // We must publish our DashEnd event here
    public override void Exit ()
    {
        // Undoes everything Enter set up before base.Exit stamps the cooldown start.
        stateMachine.Effect?.StopEffect();
        if (stateMachine.dropOil)
        {
            stateMachine.oilSystem.Stop();
        }
        EventBus.Publish(new DashEnd(stateMachine.gameObject));
        stateMachine.col.size = new Vector3(stateMachine.col.size.x / colliderSizeIncreaseWhenDashingX, stateMachine.col.size.y, stateMachine.col.size.z / colliderSizeIncreaseWhenDashingZ);
        base.Exit();
    }

    public override void Update ()
    {
        // if dash time is reached, end dash
        if (Time.time - startTime > stateMachine.dashDuration)
        {
            EndDash();
        }
    }

    public override void FixedUpdate ()
    {
        RotatePlayer(10f);

        // An impulse is applied on every physics step, so the dash distance grows with
        // dashDuration and with the physics rate.
        stateMachine.rb.AddForce(dashStrength * stateMachine.trans.forward, ForceMode.Impulse);
    }

    // The perks change the state machine's dashCooldown after this state is made, so the live value
    // is read.
    public override bool IsCooldownComplete ()
    {
        return Time.time - lastExitTime >= stateMachine.dashCooldown;
    }

    // Here we can clear our event subscriptions
    public override void Cleanup ()
    {
        EventBus.Unsubscribe(collisionEventSubscription);
        EventBus.Unsubscribe(playerCollisionEventSubscription);
        EventBus.Unsubscribe(environmentCollisionSubscription);
    }

    private void EndDash ()
    {
        // control logic, you want a different transition than this, but this shows you accessing state machine functions and state machine variables
        // such as idle and drive states.
        if (steerInput == Vector2.zero)
        {
            stateMachine.SetState(stateMachine.idleState);
        }
        else
        {
            stateMachine.SetState(stateMachine.driveState);
        }
    }

    // Here you can handle any global events, this is how you can automatically transition to stunned (triggered from any state)
    private void _OnCollision (Collision e)
    {
        if (e.player == stateMachine.gameObject)
        {
            stateMachine.SetState(stateMachine.stunState);
        }
    }

    private void _OnPlayerCollision (PlayerCollision e)
    {
        // When both riders dash, each one's handler stuns its own rider, so both end up stunned.
        if (e.bothDashing)
        {
            // both stun
            stateMachine.SetState(stateMachine.stunState);
        }
        else if (e.nonDashingPlayer == stateMachine.gameObject)
        {
            // if you are the non-dashing player
            stateMachine.SetState(stateMachine.stunState);
        }
        else if (e.dashingPlayer == stateMachine.gameObject)
        {
            EndDash();
        }
    }

    private void _OnEnvironmentCollision (EnvironmentCollision e)
    {
        if (e.player == stateMachine.gameObject)
        {
            EndDash();
        }
    }
}
