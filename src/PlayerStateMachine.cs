using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
/// <summary>
/// Owns the four rider states and the one current state. Every transition goes through SetState,
/// which is gated by round activity and by each target's cooldown.
/// </summary>
public class PlayerStateMachine : MonoBehaviour
{
    public Vector3 trailPos = new Vector3(0, 0.091f, -1.193f);
    public float bikeZTiltInc = 0.36f;
    public float dashTurnDampening = 0.5f;
    public float dashCooldown = 2f;
    public float dashDuration = 0.5f;
    public float stunTime = 1f;
    public float invlunerableDuration = .5f;

    // Player Control Vars
    private InputActionMap playerActions;
    private PlayerInput playerInput;
    private PlayerState currentState;
    private bool canTransition = true;

    //  Scooter Effects
    [HideInInspector]
    public Rigidbody rb;
    [HideInInspector]
    public Transform trans;
    [HideInInspector]
    public BoxCollider col;
    [HideInInspector]
    public Transform meshTransform;
    private MeshRenderer scooterMesh;
    private GameObject hat;
    [HideInInspector]
    public ParticleSystem smoke;
    public ParticleSystem oilSystem;

    // Public states/transitions so you can perform transitions in your own way from any of the states you build. 
    // You can make local variables to not use them outside of each state, infact you probably should.
    public IdleState idleState;
    public DriveState driveState;
    public DashState dashState;
    public StunState stunState;

    // Tweakable Variables for each state, you can add more, make them sub, or supper classes that 
    // have their own constraints, make state specific values, or add nuance to scooter controlls.
    // Scooter attributes
    public float maxSpeed;
    public float acceleration;
    public float steerStrength;
    public float brakingFactor;
    public float gravity;
    public bool dropOil = false;

    // Global private event subscriptions
    private Subscription<RoundBegun> roundStartSubscription;
    private Subscription<RoundEnded> roundEndSubscription;

    // Unity Functions


    void Awake ()
    {
        // Get player components
        playerInput = GetComponent<PlayerInput>();
        playerActions = playerInput.currentActionMap;
        rb = GetComponent<Rigidbody>();
        trans = transform;
        col = GetComponent<BoxCollider>();
        scooterMesh = GetComponentInChildren<MeshRenderer>();
        // Expects the scooter mesh to have a second child to use as the hat; a different hierarchy
        // throws here.
        hat = scooterMesh.gameObject.transform.GetChild(1).gameObject;
        meshTransform = scooterMesh.transform;

        // smoke component
        smoke = GetComponentInChildren<Transform>().Find("Smoke").GetComponent<ParticleSystem>();
        smoke.Stop();

        oilSystem = GetComponentInChildren<Transform>().Find("Oil").GetComponent<ParticleSystem>();

        // Subscribe to events that happen outside the script
        roundStartSubscription = EventBus.Subscribe<RoundBegun>(_OnRoundBegin);
        roundEndSubscription = EventBus.Subscribe<RoundEnded>(_OnRoundEnd);

        // init our states after getting components
        idleState = new IdleState(this, playerActions, 0.0f);
        driveState = new DriveState(this, playerActions, 0.0f);
        dashState = new DashState(this, playerActions, dashCooldown);
        stunState = new StunState(this, playerActions, invlunerableDuration);

        // set initial state
        SetState(idleState);
        canTransition = false;
    }

    void Update ()
    {
        // current.Update() is an example of how derived classes override functions and would do work accessing state specific data.
        currentState.Update();
    }

    void FixedUpdate ()
    {
        currentState.FixedUpdate();
    }

    // When the round begins, set to true
    private void _OnRoundBegin (RoundBegun _)
    {
        canTransition = true;
    }

    // When the round ends, sets to idle state no matter if it's dashing, driving, OR idling
    // Also sets canTransition bool to false once we reach max count, so it doesn't become active until the countdown starts again
    private void _OnRoundEnd (RoundEnded _)
    {
        // Runs while transitions are still allowed, so the rider is forced to idle before being
        // locked.
        SetState(idleState);
        canTransition = false;
    }
    
    // Sets state, but checks cooldown between states
    public void SetState (PlayerState state)
    {
        if (canTransition)
        {
            if (state != null && state.IsCooldownComplete())
            {
                if (currentState != null)
                {
                    // Exit runs first so the old state drops its input and event handlers before
                    // the new one subscribes.
                    currentState.Exit();
                }

                currentState = state;

                // Add null check to ensure the new state is valid and publish statechangedevent
                if (currentState != null)
                {
                    // The label event goes out before Enter, so listeners see the new name even if
                    // Enter publishes events of its own.
                    EventBus.Publish(new StateChangedEvent(currentState.ToString()));
                }
                if (currentState != null)
                {
                    currentState.Enter();
                }
            }
        } else
        {
            Debug.Log("round not active");
        }


    }

    // Flashing effect when the player is hit
    public void Flash ()
    {
        StartCoroutine(AnimateFlash());
    }

    private IEnumerator AnimateFlash ()
    {
        // One cycle is 0.2 s, so stunTime 1 gives 5 cycles and the flashing lasts stunTime.
        float rounds = stunTime / 0.2f;
        for (int i = 0; i < rounds; i++)
        {
            scooterMesh.enabled = false;
            hat.SetActive(false);
            yield return new WaitForSeconds(.1f);

            scooterMesh.enabled = true;
            hat.SetActive(true);
            yield return new WaitForSeconds(.1f);         
        }
    }

    public IEffect Effect { get; set; }

    public bool IsDashing ()
    {
        return currentState == dashState;
    }

    public bool IsStunned ()
    {
        return currentState == stunState;
    }

    // Used to clean up input and events when the object is destroyed or disabled. 
    void OnDisable ()
    {
        idleState.Cleanup();
        driveState.Cleanup();
        dashState.Cleanup();
        stunState.Cleanup();
        playerActions?.Disable();
    }
}
