using UnityEngine;

/// <summary>
/// Counts one rider's deliveries, steals and hits, and turns them into a star rating when the round
/// ends.
/// </summary>
public class PlayerRating : MonoBehaviour
{
    private Subscription<OrderDelivered> order_delivered_subscription;
    private Subscription<OrderStolen> steal_subscription;
    private Subscription<OrderCollision> order_collision_subscription;
    private Subscription<Collision> hazards_subscription;
    private Subscription<DuckHit> duck_sub;
    private Subscription<PedestrainHit> ped_sub;

    private Subscription<RoundEnded> round_end;

    public GameObject player;
    public float aggregate;

    public int numOrdersDelivered = 0;
    public int numStolen = 0;
    public int numHadStolen = 0;
    public int pedestriansHit = 0;
    public int hazardsHit = 0;
    public int ducksHit = 0;


    void Awake()
    {
        order_delivered_subscription = EventBus.Subscribe<OrderDelivered>(_OnAnyOrderDeliver);
        steal_subscription = EventBus.Subscribe<OrderStolen>(_OnSteal);
        hazards_subscription = EventBus.Subscribe<Collision>(_OnHazardHit);
        duck_sub = EventBus.Subscribe<DuckHit>(_OnDuckHit);
        ped_sub = EventBus.Subscribe<PedestrainHit>(_OnPedHit);
        round_end = EventBus.Subscribe<RoundEnded>(_OnRoundEnd);
        player = this.gameObject;
    }

    private void _OnAnyOrderDeliver(OrderDelivered e)
    {
        if(e.player == player)
        {
            Debug.Log("good");
            numOrdersDelivered += 1;
        }
    }

    private void _OnSteal(OrderStolen e)
    {

        if(e.stealer == player)
        {
            Debug.Log("snagged");
            numStolen += 1;
        } else if (e.stealee == player)
        {
            Debug.Log("lost");
            numHadStolen += 1;
        }
    }

    // Each rider counts only the hits it made itself.
    private void _OnHazardHit (Collision e)
    {
        if (e.player == player)
        {
            hazardsHit++;
        }
    }

    private void _OnDuckHit (DuckHit e)
    {
        if (e.player == player)
        {
            ducksHit++;
        }
    }

    private void _OnPedHit (PedestrainHit e)
    {
        if (e.player == player)
        {
            pedestriansHit++;
        }
    }

    /// <summary>
    /// Returns 0 if no order was delivered; otherwise 1 to 5, or 1 to 4.5 after any hit. Random
    /// parts make each call give a different result.
    /// </summary>
    private float CalculateRating()
    {

        // Return 0 before any deduction, so a rider with no deliveries gets no stars at all.
        if(numOrdersDelivered == 0)
        {
            return 0;
        }

        float rating = 3f;
        float positiveScale = 0;
        float negativeScale = 0;

        // calculate negative scaling
        negativeScale -= ducksHit * 0.75f;
        negativeScale -= hazardsHit * 0.2f;
        negativeScale -= pedestriansHit * 0.5f;

        // clamp to prevent super low ratings
        negativeScale = Mathf.Clamp(negativeScale, -2, 0);

        // push rating down based on negative scale
        rating += negativeScale;

        // push rating down based on it not being stolen
        rating -= numHadStolen * 0.1f;

        // push rating up based on order delivered, x division to prevent max 5
        rating += numOrdersDelivered * 0.1f;

        // push rating up if stole orders
        rating += numStolen * 0.1f;

        // push rating up based on random chance
        float randomPositiveRange = Random.Range(0.0f, 0.3f);
        rating += randomPositiveRange;

        // push rating down based on random chance
        float randomRange = Random.Range(0.0f, 0.2f);
        rating -= randomRange;

        // negative or positive up to a point, no push
        float randomPushRange = Random.Range(-0.3f, 0.3f);
        rating += randomPushRange;


        // if negative scaling is dampel, cap by lower cap
        if (negativeScale < 0)
        {
            randomPositiveRange = Random.Range(0.0f, 0.1f);
            rating += randomPositiveRange;
            randomRange = Random.Range(0.0f, 0.2f);
            rating -= randomRange;
            return Mathf.Clamp(rating, 1, 4.5f);
        }

        // clamp rating at a certain level
        return Mathf.Clamp(rating, 1, 5);
    }

    // Once the round end event happens, calculate ratings
    private void _OnRoundEnd(RoundEnded _)
    {
        // CalculateRating draws new random values on each call, so it runs once for both.
        float rating = CalculateRating();
        Debug.Log("PLAYER " + rating.ToString());
        EventBus.Publish(new RatingUpdate(this.gameObject, rating));
    }
}
