/*
 * Gives a car a chance to carry an order along its Trail. On Start it rolls once against
 * probabilityOfSpawningOrder. On success it reserves a delivery point through the OrderSpawner on
 * the same object and builds an order with the next id from the OrderSpawnController on the object
 * named OrderSpawner. The order is set up as a kinematic trigger that neither spins nor hovers,
 * then added as a follower. Collecting the order detaches it from the trail once, and destroying
 * the car first delivers the order, which releases its delivery point.
 */
using UnityEngine;
[RequireComponent(typeof(Trail))]
public class OrderTrailingCars : MonoBehaviour
{
    private Trail trail;
    [SerializeField] private GameObject orderPrefab;

    [SerializeField]  private float probabilityOfSpawningOrder = 0.5f;

   
    GameObject spawned;

    private Subscription<OrderCollision> order_collision_subscription;
    private bool spawnedPickedUp;
    // Start is called before the first frame update
    void Start()
    {
        // Random.value lies in [0, 1], so a probability of 0.5 spawns an order on about half the
        // cars.
        float rand = Random.value;

       if (rand < probabilityOfSpawningOrder)
        {
            order_collision_subscription = EventBus.Subscribe<OrderCollision>(_OnOrderCollision);
            trail = GetComponent<Trail>();
            DeliveryPoint deliveryPoint = GetComponent<OrderSpawner>().GetDeliveryPointIfAvailable();
            // Without a free point nothing is spawned and spawned stays null, so OnDestroy does
            // nothing.
            if (deliveryPoint == null)
            {
                return;
            }
            

            spawned = Instantiate(orderPrefab, this.transform.position, Quaternion.identity);
            spawned.transform.position = gameObject.transform.position;

            int orderId = GameObject.Find("OrderSpawner").GetComponent<OrderSpawnController>().GetAndIncrementId();

            spawned.name = "order_" + orderId;
            Order orderObject = spawned.GetComponent<Order>();
            orderObject.SetId(orderId);
            orderObject.SetDeliveryPoint(deliveryPoint);
            orderObject.InitializeForTrailingCar();
            trail.AddFollower(orderObject.gameObject);

            orderObject.gameObject.SetActive(true);
            orderObject.GetComponent<Rigidbody>().isKinematic = true;

            orderObject.transform.rotation = Quaternion.identity;
            orderObject.GetComponentInChildren<BoxCollider>().isTrigger = true;
           

        }
    }

    private void _OnOrderCollision(OrderCollision e)
    {
        // spawnedPickedUp stops later collisions with the same order, such as a steal, from
        // removing the follower a second time.
        if (e.order == spawned && !spawnedPickedUp)
        {
            trail.RemoveFollower(spawned);
            spawned.GetComponent<Order>().isInCarTrail = false;
            spawnedPickedUp = true;

        }
    }

    private void OnDestroy()
    {
        if (spawned && spawnedPickedUp == false)
        {
            spawned.GetComponent<Order>().Deliver(null);
        } 
    }
}
