using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DashIndicator : MonoBehaviour
{
    [SerializeField]
    private Image img;

    [SerializeField]
    private bool background;

    private PlayerStateMachine stateMachine;
    private Subscription<DashEnd> dashEndSubscription;
    private bool displayIndicator = false;
    private float lastDashTime = 0;

    // Start is called before the first frame update
    void Start()
    {
        dashEndSubscription = EventBus.Subscribe<DashEnd>(_OnDashEnd);
        // Expects the player state machine two levels up in the hierarchy.
        stateMachine = transform.parent.parent.GetComponent<PlayerStateMachine>();
        if (stateMachine == null) Debug.LogWarning("Cannot get state machine");
    }

    void Update()
    {
        if (displayIndicator)
        {
            // Progress runs 0 to 1 over dashCooldown after the dash ends; with a 2 second
            // cooldown, 0.5 seconds in gives 0.25.
            float cooldownProgress = Mathf.Clamp((Time.time - lastDashTime) / stateMachine.dashCooldown, 0, 1); // this gets the progress
            if (cooldownProgress >= 1)
            {
                img.enabled = false;
                displayIndicator = false;
            }
            else
            {
                img.enabled = true;
                // The background image only toggles visibility; only the foreground fills.
                if (!background) { img.fillAmount = cooldownProgress; }
            }

            // camera shenanigans
            Vector3 camForwardDir = Camera.main.transform.forward;
            // Pulled 2 units toward the camera and 1.5 units to the camera's right so it stays in
            // view beside the player.
            transform.position = transform.parent.position // position is offset to right, and shifted upwards a bit from player position
                + camForwardDir * -2f 
                + Camera.main.transform.right * 1.5f; //this part gets it above the player

        }
    }

    private void _OnDashEnd(DashEnd e)
    {
        if (e.player == stateMachine.gameObject)
        {
            displayIndicator = true;
            lastDashTime = Time.time;
        }
    }
}
