/*
 * Runs one order pickup through its life. It spins about Y, and when it hits a Ground-tagged
 * collider its position freezes, its collider becomes a trigger, it is marked collectable and it
 * rises hoverHeight at hoverSpeed before locking in place. An OrderCollected event naming this
 * object stops spinning and restores the original constraints, and an OrderDropped event restarts
 * spinning. The setters store the id, delivery point, spawner and indicator material that spawners
 * and collectors attach. Deliver releases the delivery point before destroying the object.
 */
using System.Collections;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class Order : MonoBehaviour
{
    private Subscription<OrderCollected> order_collected_subscription;
    private Subscription<OrderDropped> order_dropped_subscription;



    private int id = 0;
    public int points = 5;
    public int tipAmount = 2;
    public DeliveryPoint deliveryPoint;
    private Material indicator;
    [SerializeField] private float hoverHeight = 1f;
    [SerializeField] private float hoverSpeed = 1f;
    public bool canBeCollected = false;

    private Rigidbody rb;
    private BoxCollider col;
    private OrderSpawner spawner;
    private RigidbodyConstraints initialConstraints;
    private bool isHovering;
    private bool isRotating = true;
    [System.NonSerialized] public bool initialSpawn = true;
    [System.NonSerialized] public bool isInTrail = false;
    [System.NonSerialized] public GameObject holder;
    [System.NonSerialized] public bool isSpecial = false;
    [System.NonSerialized] public bool stolen = false;

    [System.NonSerialized] public bool isInCarTrail = false;

    private void Awake()
    {
        order_collected_subscription = EventBus.Subscribe<OrderCollected>(_OnOrderCollect);
        order_dropped_subscription = EventBus.Subscribe<OrderDropped>(_OnOrderDropped);
        rb = GetComponent<Rigidbody>();
        // The prefab's constraints are kept so that collecting the order can undo the freezes
        // applied on landing and while hovering.
        initialConstraints = rb.constraints;
        col = GetComponentInChildren<BoxCollider>();
    }

    void Update()
    {
        if (isRotating)
        {
      
            transform.Rotate(new Vector3(0f, 30f, 0f) * Time.deltaTime);
        }

            if (isHovering)
            {
                // Reapplied every frame while hovering: position and X/Z rotation stay frozen,
                // while the Y spin above runs through the transform.
                rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            }
        
    }

    private void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
          
          rb.constraints |= RigidbodyConstraints.FreezePosition;
            // As a trigger it no longer blocks players, and canBeCollected marks it ready for
            // pickup.
            col.isTrigger = true;
            canBeCollected = true;
            StartCoroutine(Hover());

        }
    }

    public void InitializeForTrailingCar()
    {
        // Orders that ride a car's trail neither spin nor hover.
        isInCarTrail = true;
        isHovering = false;
        isRotating = false;
    }
    private IEnumerator Hover()
    {
        
        Vector3 startPosition = this.transform.position;
        Vector3 targetPosition = this.transform.position + Vector3.up * hoverHeight;

        rb.velocity = Vector3.zero;
        transform.rotation = Quaternion.identity;

     
        float startTime = Time.time;
        float journeyLength = Vector3.Distance(startPosition, targetPosition);
        // Lerp clamps its fraction at 1, so the position lands exactly on the target and the loop
        // ends. With hoverHeight 1 and hoverSpeed 1 this takes about one second, and a zero
        // hoverHeight skips the loop entirely.
        while (this.transform.position != targetPosition)
        {
            float distCovered = (Time.time - startTime) * hoverSpeed;
            float fractionOfJourney = distCovered / journeyLength;

        
            this.transform.position = Vector3.Lerp(startPosition, targetPosition, fractionOfJourney);
            yield return null;
        }
        isHovering = true;
    }


    public void SetId(int _id)
    {
        id = _id;
    }

    public void SetDeliveryPoint(DeliveryPoint _deliveryPoint)
    {
        deliveryPoint = _deliveryPoint;
    }

    public DeliveryPoint GetDeliveryPoint()
    {
        return deliveryPoint;
    }

    public void SetSpawnedFromPoint(OrderSpawner _spawner)
    {
        spawner = _spawner;
    }

    public OrderSpawner GetSpawnedFromPoint()
    {
        return spawner;
    }

    public void Deliver(GameObject player)
    {

        // Deliver needs a delivery point to have been set; freeing it lets an OrderSpawner reserve
        // it again.
        deliveryPoint.SetInUse(false);

        // Deactivating hides the order at once, since Destroy only takes effect at the end of the
        // frame.
        gameObject.SetActive(false);


        Destroy(gameObject);
    }

    public void SetIndicatorMaterial(Material material)
    {
        indicator = material;
    }


    public Material GetIndicatorMaterial()
    {
        return indicator;
    }


    private IEnumerator waitAndDestroy()
    {
        yield return new WaitForSeconds(2);
    }


    private void _OnOrderCollect(OrderCollected e)
    {
        // Every Order receives each event, so only the one matching this object reacts.
        if (e.order == gameObject)
        {
            isHovering = false;
            isRotating = false;


            rb.constraints = initialConstraints;

        }

    }

    private void _OnOrderDropped(OrderDropped e)
    {
        if (e.order == gameObject)
        {

           // Only spinning resumes; hovering stays off until the order lands on Ground again.
           isRotating = true;


        }

    }


}
