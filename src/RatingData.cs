/*
 * Tracks which player holds this order object and reports a steal when a different player collects
 * it within timerToCountStolen seconds of a drop. A first collect claims the order, and a drop
 * opens the steal window. When the window ends the holder is cleared, so the next collect is a
 * plain claim. Handlers compare e.order with this object because every order hears every bus
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RatingData : MonoBehaviour
{
    private Subscription<OrderDropped> order_dropped_subscription;
    private Subscription<OrderCollected> order_collected_subscription;
    private Subscription<Collision> hazards_subscription;

    private int timesStolen;
    private float timeSinceSpawn;
    [SerializeField] private float timerToCountStolen = 3f;
    private int hazardsHit;

    private GameObject player = null;
    private bool stealable = false;
    private Coroutine stealCountdown;

    void Awake()
    {
        order_collected_subscription = EventBus.Subscribe<OrderCollected>(_OnAnyOrderCollect);
        order_dropped_subscription = EventBus.Subscribe<OrderDropped>(_OnAnyOrderDropped);
        hazards_subscription = EventBus.Subscribe<Collision>(_OnHazardHit);
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceSpawn += Time.deltaTime;
    }

    private void _OnAnyOrderCollect(OrderCollected e)
    {
        Debug.Log("HA");
        Debug.Log(" current player " + player + " incoming " + e.player + (e.player != player).ToString());

        if (e.order == this.gameObject)
        {
            if (player == null)
            {
                player = e.player;
            }
            else if (player != e.player && stealable)
            {
                // The new collector goes first and the previous holder second. With a 3 s window
                // and a drop at 10 s, a rival collect at 12 s publishes here, while one at 14 s
                // just claims the order.
                EventBus.Publish(new OrderStolen(e.player, player));
                player = e.player;

                StopCoroutine(stealCountdown);
            }
        }
    }

    private void _OnAnyOrderDropped(OrderDropped e)
    {
        if (e.order == this.gameObject)
        {
            // start timer until order arbitration is over and order is left to be stolen; a new
            // drop restarts the window
            if (stealCountdown != null)
            {
                StopCoroutine(stealCountdown);
            }
            stealCountdown = StartCoroutine(StolenTimer());
        }
    }

    private IEnumerator StolenTimer()
    {
        stealable = true;
        yield return new WaitForSeconds(timerToCountStolen);
        stealable = false;
        player = null;
    }

    private void _OnHazardHit (Collision e)
    {
        hazardsHit++;
    }
}
