/*
 * Appends and strips an extra material on a delivery point's outline renderer in response to
 * EventBus order events. Collecting an order adds that order's indicator material, and delivering
 * or dropping it removes the material again. Both directions go through AddMaterial and
 * RemoveMaterial, which rebuild the renderer's whole material array each time. Awake subscribes
 * the handlers and sets the static Instance to the first copy; any later copy destroys its own
 * GameObject.
 */
using UnityEngine;

///<summary>
///This class adds material to an object
///</summary>

public class ApplyMaterial : MonoBehaviour
{
    /// <summary>
    /// Handles returned by EventBus.Subscribe in Awake, one per order event this class reacts to.
    /// </summary>
    private Subscription<OrderCollected> orderCollectedEvent;
    private Subscription<OrderDelivered> orderDeliveredEvent;
    private Subscription<OrderDropped> orderDroppedEvent;

    public static ApplyMaterial Instance { get; private set; }

    private void Awake()
    {
        orderCollectedEvent = EventBus.Subscribe<OrderCollected>(_OnAnyOrderCollect);
        orderDeliveredEvent = EventBus.Subscribe<OrderDelivered>(_OnAnyOrderDeliver);
        orderDroppedEvent = EventBus.Subscribe<OrderDropped>(_OnAnyOrderDropped);
        // The first instance to wake becomes Instance; any later one removes its whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public void AddMaterial(GameObject gameObject, Material newMaterial)
    {
        Debug.Log(gameObject, newMaterial);
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();

        if (meshRenderer != null && newMaterial != null)
        {
            // Copies the current array into one a slot longer and puts the new material last, e.g.
            // 2 materials become 3 with newMaterial at index 2.
            Material[] materials = new Material[meshRenderer.materials.Length + 1];
            for (int i = 0; i < meshRenderer.materials.Length; i++)
            {
                materials[i] = meshRenderer.materials[i];
            }
            materials[meshRenderer.materials.Length] = newMaterial;
            meshRenderer.materials = materials;
        }
        else
        {
            Debug.LogWarning("Mesh Renderer or new material is not assigned!");
            Debug.LogWarning(gameObject.name + " " + newMaterial);
        }
    }

    public void RemoveMaterial(GameObject gameObject, Material materialToRemove)
    {
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();

        if (meshRenderer != null && materialToRemove != null)
        {
            System.Collections.Generic.List<Material> materials =
                new System.Collections.Generic.List<Material>();

            // Keeps every material whose color differs from materialToRemove's color. Matching is
            // by color, not reference, so any material sharing that color is dropped too, and no
            // match leaves the array unchanged.
            foreach (Material material in meshRenderer.materials)
            {
                if (material.color != materialToRemove.color)
                {
                    materials.Add(material);
                }
            }

            meshRenderer.materials = materials.ToArray();
        }
        else
        {
            Debug.LogWarning(
                "Mesh Renderer or new material is not assigned!" +
                meshRenderer + materialToRemove
            );
        }
    }

    // Subscribed to any order collect event. Apply material to delivery point of relevent indicator
    private void _OnAnyOrderCollect(OrderCollected e)
    {
        Order order = e.order.GetComponent<Order>();
        DeliveryPoint deliveryPoint = order.GetDeliveryPoint();
        Material indicatorMaterial = order.GetIndicatorMaterial();

        // The outline is the first MeshRenderer found by GetComponentInChildren, which checks the
        // delivery point itself before its children.
        GameObject pointOutline = deliveryPoint.transform.GetComponentInChildren<MeshRenderer>()
            .gameObject;
        AddMaterial(pointOutline, indicatorMaterial);
    }

    /// <summary>
    /// Shared by the deliver and drop handlers so both undo what _OnAnyOrderCollect added to the
    /// same outline object.
    /// </summary>
    private void RemoveMaterialFromOrderDeliveryPoint(Order order)
    {
        DeliveryPoint deliveryPoint = order.GetDeliveryPoint();
        Material indicatorMaterial = order.GetIndicatorMaterial();

        GameObject pointOutline = deliveryPoint.transform.GetComponentInChildren<MeshRenderer>()
            .gameObject;
        RemoveMaterial(pointOutline, indicatorMaterial);
    }

    // Subscribed to any order deliver event. Remove material from delivery point of relevent indicator
    private void _OnAnyOrderDeliver(OrderDelivered e)
    {
        Order order = e.order.GetComponent<Order>();
        RemoveMaterialFromOrderDeliveryPoint(order);
    }

    /// <summary>
    /// Dropping an order clears the indicator the same way delivering it does.
    /// </summary>
    private void _OnAnyOrderDropped(OrderDropped e)
    {
        Order order = e.order.GetComponent<Order>();
        RemoveMaterialFromOrderDeliveryPoint(order);
    }
}
