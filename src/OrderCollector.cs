/*
 * Keeps the list of orders one player carries and changes it only in response to EventBus events
 * naming that player. An OrderCollision collects the order: it is unparented, listed, hidden and
 * given this player as holder, and OrderCollected is published. Touching a delivery point delivers
 * and scores every carried order bound for it. A Collision scatters all carried orders in a ring
 * and makes them briefly uncollectable. A PlayerCollision in which this player was not dashing
 * hands each order to the dasher as stolen, and a Respawn discards them. Orders leave the list
 * through the OrderDropped handler, which only the current holder acts on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrderCollector : MonoBehaviour
{
    private List<Order> orders = new List<Order>();
    public Material orderIndicator;
    public Material fadedOrderIndicator;
    private Subscription<Collision> collision_event_subscription;
    private Subscription<TrailCollision> trail_collision_event_subscription;
    private Subscription<DeliveryPointCollision> delivery_point_collision_subscription;
    private Subscription<OrderCollision> order_collision_subscription;
    private Subscription<PlayerCollision> player_collision_subscription;
    private Subscription<OrderDropped> order_dropped_subscription;
    private Subscription<Respawn> respawn_subscription;

    public GameObject deliveryEffect;
    private float orderDroppingForce = 2f;

    public Color color;
    public float defaultOrderModifier = 1;
    public float goldenOrderModifier = 1;
    public float stolenOrderModifier = 1;
    public float tipModifier = 1;
   

    // Start is called before the first frame update
    void Start()
    {
        collision_event_subscription = EventBus.Subscribe<Collision>(_OnCollisionEvent);
        trail_collision_event_subscription = EventBus.Subscribe<TrailCollision>(_OnTrailCollision);
        delivery_point_collision_subscription = EventBus.Subscribe<DeliveryPointCollision>(_OnDeliveryPointCollision);
        order_collision_subscription = EventBus.Subscribe<OrderCollision>(_OnOrderCollision);
        player_collision_subscription = EventBus.Subscribe<PlayerCollision>(_OnPlayerCollision);
        order_dropped_subscription = EventBus.Subscribe<OrderDropped>(_OnOrderDropped);
        respawn_subscription = EventBus.Subscribe<Respawn>(_OnRespawn);
   
    }

    void _OnDeliveryPointCollision(DeliveryPointCollision e)
    {
        if (e.player == this.gameObject)
        {
           
            CheckOrderStack(e.deliveryPoint);    

        }

    }

    void _OnOrderCollision(OrderCollision e)
    {
        if (e.player == this.gameObject)
        {
            CollectOrder(e.order.GetComponent<Order>(), e.fromOrderSteal);


        }

    }

    private void CollectOrder(Order order, bool fromOrderSteal)
    {
        order.transform.parent = null;
        orders.Add(order);
        order.SetIndicatorMaterial(orderIndicator);
        // The order is hidden while carried, and CheckOrderStack reactivates it just before
        // delivery.
        order.gameObject.SetActive(false);
        order.holder = this.gameObject;
        // Order and OrderSpawner react to this event: the order restores its physics constraints,
        // and the spawner it came from may free itself.
        EventBus.Publish<OrderCollected>(new OrderCollected(order.gameObject, this.gameObject, fromOrderSteal));

    }

    private void CheckOrderStack(DeliveryPoint deliveryPoint)
    {

        // deliver every order bound for this delivery point
        List<Order> newOrderList = new List<Order>();

        // Orders not delivered are copied into a new list that replaces the old one after the
        // loop, so the list being iterated is never modified.
        foreach (Order order in orders)
        {
            if (order.GetDeliveryPoint() == deliveryPoint)
            {
            
                order.transform.parent = deliveryPoint.transform;
                order.gameObject.SetActive(true);
                // Deliver destroys the object only at the end of the frame, so its fields can
                // still be read and scored below.
                order.Deliver(this.gameObject);
                //calculate points and tip

                if (order.isSpecial)
                {
                    // A special order uses goldenOrderModifier, and only non-special orders can
                    // use the stolen modifier; the cast truncates, so 5 points × 1.5 gives 7.
                    order.points= (int)(order.points* goldenOrderModifier);
                }
                else if (order.stolen)
                {
                    order.points = (int)(order.points * stolenOrderModifier);
                }
                else
                {
                    order.points = (int)(order.points * defaultOrderModifier);
                }
                // The tip ignores the order's current tipAmount: a tipModifier of 1.5 gives
                // (int)3.0 = 3, and 1.2 gives (int)2.4 = 2.
                order.tipAmount = (int)(2 * tipModifier);

                // orders.Count still counts the list from before this pass, so the last argument
                // is the carried total minus one.
                EventBus.Publish<OrderDelivered>(new OrderDelivered(order.gameObject, this.gameObject, deliveryEffect, orders.Count-1));
            }
            else
            {
                newOrderList.Add(order);
            }
        }

        orders = newOrderList;


    }

    public IEnumerator FlashDroppedOrder(GameObject go)
    {
        Order staleOrder = go.GetComponent<Order>();
        MeshRenderer mesh = staleOrder.GetComponentInChildren<MeshRenderer>();

        // Returns at once with a warning when there is no Order or no MeshRenderer to blink.
        if (staleOrder == null || mesh == null)
        {
            Debug.LogWarning("Failed to flash dropped order.");
            yield break;
        }

        staleOrder.canBeCollected = false;



        // Five off-and-on cycles of 0.1 seconds each make about one second during which the order
        // cannot be picked up.
        for (int i = 0; i < 5; i++)
        {
            mesh.enabled = false;
            yield return new WaitForSeconds(0.1f);
            mesh.enabled = true;
            yield return new WaitForSeconds(0.1f);
        }

        staleOrder.canBeCollected = true;

       
    }



    public IEnumerator DropOrder(Vector3 force, GameObject go)
    {
        Order staleOrder = go.GetComponent<Order>();
    
        if (staleOrder == null)
        {
           
            Debug.LogWarning("Failed to drop order");
            yield break;
        }

        // Clearing initialSpawn stops OrderSpawner from treating a later pickup of this order as
        // its first collection.
        staleOrder.initialSpawn = false;

        BoxCollider col = staleOrder.GetComponentInChildren<BoxCollider>();
        Rigidbody rb = staleOrder.GetComponentInChildren<Rigidbody>();

        // Position is unfrozen and gravity switched off so the impulse slides the order outward;
        // after one second gravity returns, motion is zeroed and position is frozen again.
        rb.constraints &= ~RigidbodyConstraints.FreezePosition;
        col.isTrigger = true;

        rb.useGravity = false;
        rb.AddForce(force, ForceMode.Impulse);

        yield return new WaitForSeconds(1f);

        rb.useGravity = true;

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.constraints |= RigidbodyConstraints.FreezePosition;

    }
    private void _OnTrailCollision(TrailCollision e)
    {
    }
    private void _OnCollisionEvent(Collision e)
    {
        // drop orders when player collides

        if (e.player == this.gameObject)
        {

            // Iterates a copy because each OrderDropped publish reaches _OnOrderDropped, which
            // removes the order from orders.
            List<Order> tempList = new List<Order>(orders);

            int i = 0;
            foreach(Order order in tempList)
            {
                order.transform.parent = null;
                order.transform.position = transform.position + Vector3.up * 1f;


                // works with more than 2 players
                float angle = (i * Mathf.PI *2) / (tempList.Count) ;
                // Each order gets an equal share of a full circle: with four orders the angles are
                // 0, π/2, π and 3π/2, pushing them along +X, +Z, −X and −Z with force 2, and a
                // lone order goes along +X.
                Vector3 force = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)).normalized * orderDroppingForce;

                order.gameObject.SetActive(true);


                // Published while holder is still this player, so this collector's handler removes
                // the order; holder is cleared only afterwards.
                EventBus.Publish<OrderDropped>(new OrderDropped(order.gameObject));

                StartCoroutine(DropOrder(force, order.gameObject));
                StartCoroutine(FlashDroppedOrder(order.gameObject));

                order.holder = null;

                i += 1;
            }
            // The handler has already removed these orders, so this leaves the list empty either
            // way.
            orders.Clear();

        }
    }

    private void _OnPlayerCollision(PlayerCollision e)
    {
        // When both players were dashing, neither loses orders.
        if (e.bothDashing)
        {
            return;
        }

        if (e.nonDashingPlayer == this.gameObject)
        {
            List<Order> ordersClone = new List<Order>(orders);

          

            foreach (Order order in ordersClone)
            {

                // OrderDropped first removes the order from this player's list. OrderCollision
                // with fromOrderSteal true then makes the dashing player's collector take it
                // without freeing the original spawner.
                EventBus.Publish<OrderDropped>(new OrderDropped(order.gameObject));
                EventBus.Publish<OrderCollision>(new OrderCollision(order.gameObject, e.dashingPlayer, true));  
                // Marked after the hand-over, so delivery applies stolenOrderModifier unless the
                // order is special.
                order.stolen = true;
            }
  
   
            
            
        }

    }

    private void RemoveOrder(Order order)
    {
        orders.Remove(order);
    }

    public void RemoveAllOrders()
    {
        List<Order> ordersClone = new List<Order>(orders);

       

        foreach (Order order in ordersClone)
        {
            EventBus.Publish<OrderDropped>(new OrderDropped(order.gameObject));
            // Each discarded order releases its reserved delivery point and is tagged Garbage; it
            // stays inactive, since nothing here reactivates it.
            order.deliveryPoint.SetInUse(false);
            order.tag = "Garbage";
        }
        orders.Clear();
        
    }

    private void _OnOrderDropped(OrderDropped e)
    {
    
       Order order = e.order.GetComponent<Order>();
        // Only the current holder removes a dropped order, so other collectors ignore the event.
        if (order.holder == this.gameObject)
        {
            RemoveOrder(order);
        }
    }

    private void OnDestroy()
    {
        EventBus.Unsubscribe<Collision>(collision_event_subscription);
    }




    private void _OnRespawn(Respawn e)
    {
        if (e.player == this.gameObject)
        {
            RemoveAllOrders();
         
       
        
        }

    }

}
