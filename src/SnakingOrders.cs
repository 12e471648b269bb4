/*
 * Keeps this player's trail of carried orders in step with order events on the EventBus. Collected
 * orders become trail followers set up as kinematic triggers, and delivered orders leave the
 * trail. A trail collision knocks loose the hit order and every order behind it by publishing an
 * OrderDropped for each. This component's own handler then turns each dropped order back into a
 * free physics object. Handlers ignore events for other players by comparing the event's player,
 * or the order's holder, with this GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Trail))]
public class SnakingOrders : MonoBehaviour
{   
    Subscription<OrderCollected> order_collected_subscription;
    Subscription<OrderDelivered> order_delivered_subscription;
    Subscription<TrailCollision> trail_collision_subscription;
    Subscription<OrderDropped> order_dropped_subscription;

    Subscription<Collision> collision_subscription;


    private Trail trail;
    private void Start() 
    {
        order_collected_subscription = EventBus.Subscribe<OrderCollected>(_OnOrderCollected);
        order_delivered_subscription = EventBus.Subscribe<OrderDelivered>(_OnOrderDelivered);
        trail_collision_subscription = EventBus.Subscribe<TrailCollision>(_OnTrailCollision);
        order_dropped_subscription = EventBus.Subscribe<OrderDropped>(_OnOrderDropped);
        trail = GetComponent<Trail>();
    }

    /// <summary>
    /// A kinematic body is not moved by physics, and a trigger collider does not block other
    /// bodies. When orders stack on top, the order's light is turned off.
    /// </summary>
    private void AddOrder(GameObject order) {
        trail.AddFollower(order);
        order.SetActive(true);
        order.GetComponent<Rigidbody>().isKinematic = true;
        order.transform.rotation = Quaternion.identity;
        order.GetComponent<Order>().isInTrail = true;
        order.GetComponentInChildren<BoxCollider>().isTrigger = true;
        if(trail.stackOnTop){
            order.GetComponentInChildren<Light>().enabled = false;
        }
    }

    private void _OnOrderCollected(OrderCollected e){
        if(e.player != gameObject) {
            return;
        }
        AddOrder(e.order);
    }

    private void _OnOrderDelivered(OrderDelivered e){

        if(e.player != gameObject) {
            return;
        }
        trail.RemoveFollower(e.order);
    }


    private void _OnTrailCollision(TrailCollision e){
        
        // Objects without an Order are ignored, as are orders held by someone else, so only the
        // holder's instance handles the hit.
        Order order = e.order.GetComponent<Order>();
        if (order == null) {
            return;
        }
        if(order.holder != gameObject) {
            return;
        }
        int index = trail.GetFollowerIndex(e.order);
        if (index == -1) {
            Debug.Log("not found!!");
            return;
        }
        // The hit order and every order behind it are knocked loose. Each is published as dropped,
        // reported as a collision with the hitting player, and flagged stolen.
        // Each drop removes the order from this trail, so the next one moves up to index.
        int count = trail.FollowersCount();
        // Count is fixed before the loop, so count - index orders are processed: with 5 followers
        // and a hit at index 2, three orders are dropped, each read from index 2.
        for(int i = index; i < count; i++) {
            GameObject orderObject = trail.GetFollowerAtIndex(index);

            EventBus.Publish(new OrderDropped(orderObject));
            EventBus.Publish(new OrderCollision(orderObject,
                e.player, true));
            orderObject.GetComponent<Order>().stolen = true;
        }
    }

    /// <summary>
    /// Reverses the trail setup for a single order: physics back on, no parent or holder, and
    /// active again.
    /// </summary>
    public static void ResetOrder(Order order){
            order.GetComponent<Rigidbody>().isKinematic = false;
            order.isInTrail = false;
            order.transform.parent = null;
            order.holder = null;
            order.gameObject.SetActive(true);
    }

    private void _OnOrderDropped(OrderDropped e){
        Order order = e.order.GetComponent<Order>();
        // Only the holder resets the order. The light comes back on to reverse what AddOrder did
        // for stacked trails.
        if(order.holder == gameObject){
            ResetOrder(order);
            if(trail.stackOnTop){
                order.GetComponentInChildren<Light>().enabled = true;
            }
            trail.RemoveFollower(order.gameObject);
        }
    }

    public bool IsInOwnTrail(GameObject order){
        // This is true only while the order is a follower in this player's trail.
        return trail.GetFollowerIndex(order) != -1;
    }

    
}
