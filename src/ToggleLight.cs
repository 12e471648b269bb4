/*
 * Colours an order's light to match the player who collects it, and restores the original colour
 * when the order is dropped. Toggle and IsLightOn let other code switch the light and read its
 * state.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class ToggleLight : MonoBehaviour
{
    private Subscription<OrderCollected> order_collected_subscription;
    private Subscription<OrderDropped> order_dropped_subscription;
    private Light light;
    private Color originalColor;

    private void Awake()
    {
        light = GetComponent<Light>();
        
        light.enabled = true;

        // The colour is captured once here, so a drop restores the startup colour, not any colour
        // set later through ChangeColor.
        originalColor = light.color;
        
        order_collected_subscription = EventBus.Subscribe<OrderCollected>(_OnOrderCollect);
        order_dropped_subscription = EventBus.Subscribe<OrderDropped>(_OnOrderDropped);
    }

    public void Toggle(bool val)
    {
        light.enabled = val;
    }

    public void ChangeColor(Color color)
    {
        light.color = color;
    }

    public bool IsLightOn()
    {
        return light.enabled;
    }

    /// <summary>
    /// Only works when this component sits on the order object itself. The colour comes from the
    /// collecting player's OrderCollector.
    /// </summary>
    private void _OnOrderCollect(OrderCollected e)
    {
        // Matching ORDER to LIGHT
        if (e.order == gameObject)
        {
            // Assign a color
            ChangeColor(e.player.GetComponent<OrderCollector>().color);
        }
    }

    private void _OnOrderDropped(OrderDropped e)
    {
        // Matching ORDER to LIGHT
        if (e.order == gameObject)
        {
            Debug.Log(e.order + e.order.name + " " + gameObject.name);

            // Change the light back to its original color
            ChangeColor(originalColor);
        }
    }
}
