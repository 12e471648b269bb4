/*
 * Supplies the base for the rider's states: each holds its machine, the Steer and Dash actions and
 * its last stick reading, and the machine runs it through Enter, Update, FixedUpdate and Exit.
 * Exit stamps the time that the cooldown check measures from, then runs Cleanup. StateChangedEvent
 * carries a state's name to bus listeners.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class StateChangedEvent
{
    public string stateName;
    public StateChangedEvent (string _stateName)
    {
        stateName = _stateName;
    }
    public override string ToString ()
    {
        return stateName;
    }
}

public abstract class PlayerState
{
    protected PlayerStateMachine stateMachine;
    protected readonly InputAction steer;
    protected readonly InputAction dash;
    protected float cooldown; // minimum amount of time between
    protected float lastExitTime;
    protected Vector2 steerInput; // used to avoid turning after dash

    public abstract void Enter ();
    public abstract void Update ();
    public abstract void FixedUpdate ();
    public abstract void Cleanup ();

    public PlayerState (PlayerStateMachine stateMachine, InputActionMap playerActions, float cooldown)
    {
        this.stateMachine = stateMachine;
        this.cooldown = cooldown;
        // Starting at float.MinValue makes Time.time - lastExitTime huge, so the first entry
        // passes the cooldown check.
        this.lastExitTime = float.MinValue;
        this.steerInput = Vector2.zero;

        // Initialize actions we are subscribing to here
        steer = playerActions.FindAction("Steer", true);
        // Passing true makes FindAction throw if the map lacks either action.
        dash = playerActions.FindAction("Dash", true);
    }

    ~PlayerState ()
    {
        Cleanup();
    }

    public override string ToString ()
    {
        return GetType().Name;
    }
    public virtual bool IsCooldownComplete ()
    {
        return Time.time - lastExitTime >= cooldown;
    }
    protected void RotatePlayer (float rotationSpeed)
    {
        // A zero stick stays a zero vector through normalizing and rotation, and the sqrMagnitude
        // test below then keeps the current heading.
        Vector3 targetDirection = new Vector3(steerInput.x, 0, steerInput.y).normalized;
        // rotate the input into the view angle and flatten it
        targetDirection = Quaternion.Euler(37.5f, 45f, 0f) * targetDirection;
        targetDirection.y = 0f;

        // rotate toward the target angle
        if (targetDirection.sqrMagnitude > 0f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(targetDirection, Vector3.up);
            // Inside FixedUpdate deltaTime is the fixed step, so 0.02 * 10 turns 20% of the
            // remaining angle per step.
            stateMachine.trans.rotation = Quaternion.Slerp(stateMachine.trans.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        }
    }

    // Safer to have exit happen through the state maachine.
    public virtual void Exit ()
    {
        lastExitTime = Time.time;
        Cleanup();
    }

    // Common input handlers
    protected virtual void OnSteer (InputAction.CallbackContext context)
    {
        steerInput = context.ReadValue<Vector2>();
    }
    protected virtual void OnDash (InputAction.CallbackContext context)
    {
    }
}
