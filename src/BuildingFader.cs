/*
 * Fades a building's mesh between opaque and transparent materials while DoFade is set, and keeps
 * an order indicator material beside it. Each frame, Update moves the alpha toward fadeAmount or
 * back toward 1. It swaps to the transparent material when a fade starts and back to the opaque
 * one once alpha passes 0.99. Collision and collection events for orders bound here store the
 * player's indicator materials in fadedGlow and outlineIndicator; delivery and drop events clear
 * them and cut the renderer down to its first material.
 */
using UnityEngine;

///<summary>
///This class makes ground shapes fade to allow you to see through things for occlusion purposes
///</summary>

public class BuildingFader : MonoBehaviour
{

    private Subscription<OrderDelivered> order_delivered_subscription;
    private Subscription<OrderDropped> order_dropped_subscription;
    private Subscription<OrderCollected> order_collected_subscription;
    private Subscription<OrderCollision> order_collision_subscription;

    public Material outlineIndicator;
    public Material fadedGlow;
    private Material opaqueMat;
    private Material transparentMat;
    private bool opaqueFlag = true;
    public float fadeDuration = 0.5f;
    public float fadeAmount = 0.4f;
    /// <summary>
    /// The fraction of the remaining gap to the target alpha closed each frame; at 0.2, alpha goes
    /// 1, 0.88, 0.784 toward 0.4, so the fade speed depends on frame rate.
    /// </summary>
    public float fadeSpeed = 0.2f;
    private MeshRenderer meshRenderer;
    private Coroutine currentCoroutine;

    public bool DoFade = false;
    bool replaceTemp = true;
    public bool isHotdogStand = false;

    // Start is called before the first frame update
    void Start()
    {
        order_delivered_subscription =
            EventBus.Subscribe<OrderDelivered>(_OnAnyOrderDeliver);
        order_dropped_subscription =
            EventBus.Subscribe<OrderDropped>(_OnAnyOrderDropped);
        order_collected_subscription =
            EventBus.Subscribe<OrderCollected>(_OnAnyOrderCollect);
        order_collision_subscription =
            EventBus.Subscribe<OrderCollision>(_OnAnyOrderCollision);

        meshRenderer = GetComponentInChildren<MeshRenderer>();
        // Palettes are loaded by name from a Resources folder; a missing asset is only logged
        // here.
        opaqueMat = Resources.Load<Material>("Opaque palette");
        if (opaqueMat == null)
        {
            Debug.LogError("BUILDING FADER: Could not find the Opaque material in Resources folder.");
        }
        transparentMat = Resources.Load<Material>("Transparent palette");
        if (transparentMat == null)
        {
            Debug.LogError("BUILDING FADER: Could not find the Transparent material in Resources folder.");
        }

        // if ur hotdog stand, get that stuff
        if (isHotdogStand)
        {
            // Hotdog stands replace both palettes loaded above with their own.
            opaqueMat = Resources.Load<Material>("Hotdog Opaque palette");
            transparentMat = Resources.Load<Material>("Hotdog Transparent palette");
            if (opaqueMat == null)
            {
                Debug.LogError("BUILDING FADER: Could not find the HOTDOG Opaque material in Resources folder.");
            }
            if (transparentMat == null)
            {
                Debug.LogError("BUILDING FADER: Could not find the HOTDOG Transparent material in Resources folder.");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With fadeAmount at 0.4, alpha never drops to 0.01, so FadeOut keeps running each frame
        // while DoFade is true, holding alpha near 0.4.
        if (DoFade == true && meshRenderer.material.color.a > 0.01)
        {
            FadeOut();
        }
        else if (DoFade == false && meshRenderer.material.color.a < 0.99)
        {
            FadeIn();
        }
    }

    private void FadeOut()
    {
        // First, swap it to transparent material.
        if (meshRenderer.material.color.a > 0.99)
        {
            // Alpha above 0.99 means the fade has just begun and the opaque material is still on,
            // so the transparent one replaces it first.
            meshRenderer.material = transparentMat;
        }

        Color newColor = meshRenderer.material.color; // Get the material's Color
        newColor = new Color(newColor.r, newColor.g, newColor.b, Mathf.Lerp(newColor.a, fadeAmount, fadeSpeed)); // Lerps the alpha value
        meshRenderer.material.color = newColor; // Applies the new color and thus making the material fade

        // restores the outline indicator
        if (fadedGlow)
        {
            // Rebuilds the array each frame as the faded material plus fadedGlow, which replaces
            // any second slot such as outlineIndicator.
            meshRenderer.materials = new Material[] {
            meshRenderer.material,
            fadedGlow
            };
        }
    }

    private void FadeIn()
    {
        Color newColor = meshRenderer.material.color; // Get the material's Color
        newColor = new Color(newColor.r, newColor.g, newColor.b, Mathf.Lerp(newColor.a, 1, fadeSpeed)); // Lerps the alpha value
        meshRenderer.material.color = newColor; // Applies the new color and thus making the material fade

        // If we've reached peak opacity, swap back to opaque material.
        if (meshRenderer.material.color.a > 0.99)
        {
            // Once nearly opaque, the first slot returns to opaqueMat, and a second slot, if
            // present, becomes outlineIndicator.
            meshRenderer.material = opaqueMat;
            if (meshRenderer.materials.Length > 1)
            {
                meshRenderer.materials = new Material[] {
                opaqueMat,
                outlineIndicator
                };
            }
        }

    }

    public void FadeNow()
    {
        DoFade = true;
    }

    public void ResetFade()
    {
        DoFade = false;
    }

    // Subscribed to any order deliver event. Clears the indicator from this delivery point
    private void _OnAnyOrderDeliver(OrderDelivered e)
    {
        Order order = e.order.GetComponent<Order>();
        // Reacts only to orders whose delivery point is this object.
        if (order.deliveryPoint.gameObject == gameObject)
        {
            // Keeps only the first material, dropping any indicator slot.
            meshRenderer.materials = new Material[] { meshRenderer.material };
            fadedGlow = null;
            outlineIndicator = null;
        }
    }

    private void _OnAnyOrderDropped(OrderDropped e)
    {
        Order order = e.order.GetComponent<Order>();

        if (order.deliveryPoint.gameObject == gameObject)
        {
            fadedGlow = null;
            outlineIndicator = null;
            meshRenderer.materials = new Material[] { meshRenderer.material };
        }
    }

    private void _OnAnyOrderCollision(OrderCollision e)
    {
        Order order = e.order.GetComponent<Order>();
        if (order.deliveryPoint.gameObject == gameObject)
        {
            // Copies the player's indicator materials for later use by FadeOut and FadeIn; nothing
            // is applied to the renderer here.
            fadedGlow = e.player.GetComponent<OrderCollector>().fadedOrderIndicator;
            outlineIndicator = e.player.GetComponent<OrderCollector>().orderIndicator;
        }
    }

    private void _OnAnyOrderCollect(OrderCollected e)
    {
        Order order = e.order.GetComponent<Order>();
        if (order.deliveryPoint.gameObject == gameObject)
        {
            fadedGlow = e.player.GetComponent<OrderCollector>().fadedOrderIndicator;
            outlineIndicator = e.player.GetComponent<OrderCollector>().orderIndicator;
        }
    }
}
