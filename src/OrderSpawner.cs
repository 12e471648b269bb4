/*
 * Launches order prefabs from a building and ties each one to a free delivery point. Awake gathers
 * every DeliveryPoint in the scene and, for building spawners, turns the parent's yaw into a
 * horizontal launch component. Spawn marks the spawner busy unless allowMultipleOrders is set,
 * reserves a random free point, instantiates and wires the Order, applies an impulse and publishes
 * OrderSpawned. Without a free point it logs and frees itself. It also frees itself when an order
 * it spawned is collected for the first time, other than by stealing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderSpawner : Spawner
{
    private Subscription<OrderCollected> order_collected_subscription;
    [SerializeField] private float launchForce = 2;
    private Vector3 launchDirection = new Vector3(0, 1, 0);
    private DeliveryPoint[] deliveryPoints;
    private bool inUse = false;
    [SerializeField] private bool allowMultipleOrders;
    [SerializeField] private bool spawnAsBuilding = true;

    private void Awake()
    {
        // The points are gathered once, so delivery points created later are never offered.
        deliveryPoints = FindObjectsOfType<DeliveryPoint>();
        order_collected_subscription = EventBus.Subscribe<OrderCollected>(_CheckAndFree);
        if (spawnAsBuilding)
        {
            // spawnAsBuilding needs a parent transform, whose yaw picks the direction.
            float angle = transform.parent.gameObject.transform.eulerAngles.y;


            // Rounded to the degree, as a quarter turn's yaw can come out slightly off; any angle
            // other than 0, 90, 180 or 270 falls back to +X.
            switch (Mathf.Round(angle))
            {
                case 0f:
                    // launchDirection starts at (0, 1, 0), so each case only adds the horizontal
                    // part: a 90 degree building gives (0, 1, −1), which a launchForce of 2 turns
                    // into an impulse of (0, 2, −2).
                    launchDirection.x = 1;
                    break;
                case 90f:
                    launchDirection.z = -1;
                    break;
                case 180f:
                    launchDirection.x = -1;
                    break;
                case 270f:
                    launchDirection.z = 1;
                    break;
                default:
                    launchDirection.x = 1;
                    Debug.LogWarning("Non 90 degree building rotation, using default");
                    break;



            }
        }
    }
    public bool IsInUse()
    {
        return inUse;
    }

    public void AllowUsage()
    {
        inUse = false;
    }
    
    public override void Spawn(int id)
    {
        // The spawner is marked busy before a point is looked up, and the no-point branch below
        // undoes this.
        if (!allowMultipleOrders)
        {
            inUse = true;
        }

        DeliveryPoint deliveryPoint = GetDeliveryPointIfAvailable();
        if (deliveryPoint)
        {
            GameObject clone = Instantiate(spawnablePrefab, this.transform.position, Quaternion.identity);
            clone.transform.position = gameObject.transform.position;

            clone.name = "order_" + id;

            Order orderObject = clone.GetComponent<Order>();
            orderObject.SetId(id);
            orderObject.SetSpawnedFromPoint(gameObject.GetComponent<OrderSpawner>());
            orderObject.SetDeliveryPoint(deliveryPoint);

            Rigidbody rb = clone.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.AddForce(launchDirection * launchForce, ForceMode.Impulse);
  
            }
            else
            {
                Debug.LogWarning("Order object missing rigidbody");
            }



            EventBus.Publish<OrderSpawned>(new OrderSpawned(clone));
          
        }
        else
        {
            Debug.Log("no free delivery points");
            AllowUsage();
        }

    }

    private void _CheckAndFree(OrderCollected e)
    {
        Order order = e.order.GetComponent<Order>();
        OrderSpawner spawner = order.GetSpawnedFromPoint();
        // Only an order's first pickup, and not a steal, frees the spawner that made it; Unity's
        // bool check on spawner also fails for a missing or destroyed spawner.
        if (e.fromOrderSteal == false && order.initialSpawn == true && spawner && spawner.gameObject == this.gameObject)
        {
            AllowUsage();
 
        }
    }

    public DeliveryPoint GetDeliveryPointIfAvailable()
    {
        List<DeliveryPoint> freeDeliveryPoints = new List<DeliveryPoint>();

        foreach (DeliveryPoint deliveryPoint in deliveryPoints)
        {
            if (!deliveryPoint.GetInUse())
            {
                freeDeliveryPoints.Add(deliveryPoint);
            }
        }

        // With no free point, null is returned and nothing is reserved.
        if (freeDeliveryPoints.Count == 0)
        {
            return null;
        }
 
        // Picks evenly among the free points, since the integer upper bound is exclusive.
        int index = Random.Range(0, freeDeliveryPoints.Count);
        DeliveryPoint freeDeliveryPoint = freeDeliveryPoints[index];

        // The chosen point is reserved here, so each caller holds that reservation; Order.Deliver
        // and OrderCollector.RemoveAllOrders release it.
        freeDeliveryPoint.SetInUse(true);

        return freeDeliveryPoint;

    }
}
