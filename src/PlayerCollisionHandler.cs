using UnityEngine;

/// <summary>
/// Turns the contacts the engine reports to a rider into the game's events: pickups, deliveries,
/// trail hits, dashes into riders, hazard crashes and dashes into the environment.
/// </summary>
public class PlayerCollisionHandler : MonoBehaviour
{
    private PlayerStateMachine stateMachine;

    void Awake()
    {
        stateMachine = GetComponent<PlayerStateMachine>();
    }

    private void OnTriggerEnter(Collider other)
    {
        Order order = other.GetComponentInParent<Order>();
        if (order)
        {
            // Orders in this rider's own trail are passed through.
            if (order.holder == gameObject)
            {
                return;
            }
            if (order.isInTrail && order.holder)
            {
                EventBus.Publish(new TrailCollision(gameObject, order.gameObject));
            }
            else if (order.isInCarTrail || (order.canBeCollected && !order.holder))
            {
                EventBus.Publish(new OrderCollision(order.gameObject, gameObject, false));
            }
            return;
        }

        DeliveryPoint deliveryPoint = other.GetComponentInParent<DeliveryPoint>();
        if (deliveryPoint)
        {
            EventBus.Publish(new DeliveryPointCollision(gameObject, deliveryPoint));
        }
    }

    private void OnCollisionEnter(UnityEngine.Collision collision)
    {
        PlayerStateMachine otherRider = collision.gameObject.GetComponent<PlayerStateMachine>();
        if (otherRider)
        {
            bool bothDashing = stateMachine.IsDashing() && otherRider.IsDashing();
            // Both riders hear the contact; only the dasher publishes it, and one of them when
            // both dash.
            if (stateMachine.IsDashing() && (!bothDashing || gameObject.GetInstanceID() < otherRider.gameObject.GetInstanceID()))
            {
                EventBus.Publish(new PlayerCollision(gameObject, otherRider.gameObject, otherRider.invlunerableDuration,
                    collision.GetContact(0).point, transform.rotation, bothDashing));
            }
            return;
        }

        if (collision.gameObject.CompareTag("Hazard"))
        {
            EventBus.Publish(new Collision(gameObject, true));
        }
        else if (stateMachine.IsDashing() && !collision.gameObject.CompareTag("Ground"))
        {
            EventBus.Publish(new EnvironmentCollision(gameObject));
        }
    }
}
