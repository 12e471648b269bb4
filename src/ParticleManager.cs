/*
 * Spawns each delivered order's particle prefab above that order's delivery point, with no
 * rotation.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    private Subscription<OrderDelivered> order_delivered_subscription;
    
    private void Awake()
    {
        order_delivered_subscription = EventBus.Subscribe<OrderDelivered>(_OnOrderDelivered);
    }

    private void _OnOrderDelivered(OrderDelivered e)
    {
        GameObject particles = e.particleEffect;
        Order order = e.order.GetComponent<Order>();
        
        Vector3 pos = order.GetDeliveryPoint().transform.position;
            
        // Only x and z come from the delivery point; the height is always forced to 5.
        pos.y = 5.0f;

        Debug.Log(order + particles.name + pos);
        
        Instantiate(particles, pos, Quaternion.identity);
    }
}
