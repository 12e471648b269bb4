using UnityEngine;
using UnityEngine.InputSystem;
/// <summary>
/// Spins and slows the rider for stunTime, then returns to idle or drive. Its cooldown is the grace
/// period before it can be entered again.
/// </summary>
public class StunState : PlayerState
{
    // cooldown
    private float timer;
    private readonly float decelerationRate = 50f;
    private readonly float knockbackForce = 20f;

    public StunState(PlayerStateMachine stateMachine, InputActionMap playerActions, float cooldown) : base(stateMachine, playerActions, cooldown)
    {
    }

    public override void Enter()
    {
        EventBus.Publish(new Stunned());
        // particles
        stateMachine.smoke.Play();
        // animation
        stateMachine.Flash();

        timer = stateMachine.stunTime;

        // Apply a knockback force along the current movement direction
        Vector3 knockbackDirection = stateMachine.rb.velocity.normalized;
        stateMachine.rb.velocity = Vector3.zero;
        stateMachine.rb.AddForce(knockbackDirection * knockbackForce, ForceMode.Impulse);
    }

    public override void Exit()
    {
        // particles
        stateMachine.smoke.Stop();
        // Turns toward the last stored steer, which this state never updates, so the turn uses
        // input from the state that ran before.
        RotatePlayer(10f);
        base.Exit();
    }

    public override void Update()
    {
        // calling control logic in fixedUpdate due to how scooter movement uses rigidbody.
    }

    public override void FixedUpdate()
    {
        // when the player is stunned, it will decrease until it's rotating on the spot, slowly slow down and be non-responsive

        if(timer > 0)
        {
            // Counts down in the physics step; Time.deltaTime there equals the fixed step.
            timer -= Time.deltaTime;
            // Turns 30 degrees per physics step, so the spin speed depends on the physics rate.
            stateMachine.trans.Rotate(new Vector3(0, 30f, 0));

            stateMachine.rb.velocity = Vector3.MoveTowards(stateMachine.rb.velocity, Vector3.zero, decelerationRate * Time.deltaTime);
        } else
        {
            if (steerInput == Vector2.zero)
            {
                stateMachine.SetState(stateMachine.idleState);
            } else
            {
                stateMachine.SetState(stateMachine.driveState);
            }
        }
    }

    public override void Cleanup()
    {
        
    }
}
