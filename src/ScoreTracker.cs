/*
 * Keeps match stats for two players in static fields: score, rating, orders delivered and stolen,
 * hazards hit and longest chain. Start subscribes to score, delivery, rating and three hit events
 * and resets every stat. Because the stats are static, they can be read without an instance and
 * keep their values until the next Start resets them. Each handler picks the player by
 * PlayerInput.playerIndex, with 0 updating the P1 fields and 1 the P2 fields; any other index
 * changes nothing.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class ScoreTracker : MonoBehaviour
{
    private Subscription<AlterScore> scoreAlteredSubscription;
    private Subscription<OrderDelivered> orderDeliveredSubscription;
    private Subscription<RatingUpdate> ratingUpdateSubscription;

    private Subscription<PedestrainHit> hitPedestrianSubscription;

    /// <summary>
    /// Hazard collisions come in as the Collision event, whose player field says who hit.
    /// </summary>
    private Subscription<Collision> hitHazardSubscription;

    private Subscription<DuckHit> hitDuckSubscription;

    public static int scoreP1 = 0;
    public static int scoreP2 = 0;

    /// <summary>
    /// Ratings start at 5.0 and are replaced outright by OnRatingUpdate rather than accumulated.
    /// </summary>
    public static float ratingP1 = 5.0f;
    public static float ratingP2 = 5.0f;

    public static int ordersDeliveredP1 = 0;
    public static int ordersDeliveredP2 = 0;

    public static int ordersStolenP1 = 0;
    public static int ordersStolenP2 = 0;

    public static int hazardsHitP1 = 0;
    public static int hazardsHitP2 = 0;

    /// <summary>
    /// Longest chain counts the delivering player's whole chain, one more than the followers used
    /// for tips.
    /// </summary>
    public static int longestChainP1 = 0;
    public static int longestChainP2 = 0;


    // Start is called before the first frame update
    void Start()
    {
        // register the listeners
        scoreAlteredSubscription = EventBus.Subscribe<AlterScore>(OnAlterScore);
        orderDeliveredSubscription = EventBus.Subscribe<OrderDelivered>(OnOrderDelivered);
        ratingUpdateSubscription = EventBus.Subscribe<RatingUpdate>(OnRatingUpdate);
        hitPedestrianSubscription = EventBus.Subscribe<PedestrainHit>(OnPedestrianHit);
        hitHazardSubscription = EventBus.Subscribe<Collision>(OnHazardHit);
        hitDuckSubscription = EventBus.Subscribe<DuckHit>(OnDuckHit);


        // set the scores
        scoreP1 = 0;
        // The reset runs in Start, so any ScoreTracker that starts zeroes the shared stats.
        scoreP2 = 0;

        ratingP1 = 5.0f;
        ratingP2 = 5.0f;

        ordersDeliveredP1 = 0;
        ordersDeliveredP2 = 0;

        ordersStolenP1 = 0;
        ordersStolenP2 = 0;

        hazardsHitP1 = 0;
        hazardsHitP2 = 0;

        longestChainP1 = 0;
        longestChainP2 = 0;
    }

    /// <summary>
    /// Called when an Alter Score event is published.
    /// Adds/subtracts score based on event data
    /// </summary>
    /// <param name="e">The AlterScore event, with event data</param>
    void OnAlterScore(AlterScore e)
    {
        if (e.playerAltered.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {
            scoreP1 += e.amountAltered;
            // Score never goes below zero: a score of 3 altered by -5 gives -2, which is clamped
            // to 0.
            if (scoreP1 < 0) { scoreP1 = 0; }
        }

        else if (e.playerAltered.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {
            scoreP2 += e.amountAltered;
            if (scoreP2 < 0) { scoreP2 = 0; }
        }

        else
        {
            Debug.LogWarning("Warning: Player index in Alter Score event neither 0 nor 1.");
        }
    }


    void OnPedestrianHit(PedestrainHit e)
    {
        if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {
            Debug.Log("SAW PED HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER BLUE (HAZARDS = " + hazardsHitP1 + ")");
            // The log prints the count before the increment.
            hazardsHitP1++;
        }

        else if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {
            Debug.Log("SAW PED HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER PINK (HAZARDS = " + hazardsHitP2 + ")");
            hazardsHitP2++;
        }
    }
    void OnHazardHit(Collision e)
    {
        if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {
            Debug.Log("SAW HAZARD HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER BLUE (HAZARDS = " + hazardsHitP1 + ")");
            // Pedestrian, hazard and duck hits all add to the same hazardsHit counter.
            hazardsHitP1++;
        }

        else if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {
            Debug.Log("SAW HAZARD HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER PINK (HAZARDS = " + hazardsHitP2 + ")");
            hazardsHitP2++;
        }
    }

    void OnDuckHit(DuckHit e)
    {
        if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {
            Debug.Log("SAW DUCK HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER BLUE (HAZARDS = " + hazardsHitP1 + ")");
            hazardsHitP1++;
        }

        else if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {
            Debug.Log("SAW DUCK HIT:: ADDING TO VALUE IN SCORETRACKER:: FOR PLAYER PINK (HAZARDS = " + hazardsHitP2 + ")");
            hazardsHitP2++;
        }
    }

    /// <summary>
    /// Called when an Order Deliverd event is published.
    /// Adds/subtracts score based on event data
    /// </summary>
    /// <param name="e">The OrderDelivered event, with event data</param>
    void OnOrderDelivered(OrderDelivered e)
    {
        // gets order component
        Order order = e.order.GetComponent<Order>();
        
        // gets the number of order and trail followers
        int followers = e.player.GetComponentInChildren<Trail>().FollowersCount() - 1;

        // followers is the trail's FollowersCount minus one; with FollowersCount 3, followers is
        // 2.
        int points = 0;


        // checks who delivered the order and add score accordingly
        if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {

            // doubles points if order was stolen
            if (order.stolen)
            {
                // A stolen order scores double its points and adds to that player's stolen count.
                points = order.points * 2;
                ordersStolenP1++;
            }

            else
            {
                points = order.points;
            }

            // With followers 2 the chain is 3, which replaces the record only if it is longer.
            if ((followers + 1) > longestChainP1)
            {
                longestChainP1 = followers + 1;
            }


            // Example: points 10, stolen, tipAmount 5 and followers 2 give 20 + 2 * 5 = 30.
            scoreP1 += points + (followers * order.tipAmount);
            ordersDeliveredP1++;

            // With FollowersCount 0, followers is -1, so the tip term subtracts tipAmount; this
            // clamp keeps the total at zero or above.
            if (scoreP1 < 0) { scoreP1 = 0; }
        }

        else if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {

            // doubles points if order was stolen
            if (order.stolen)
            {
                // Same rules as player one, applied to the P2 fields.
                points = order.points * 2;
                ordersStolenP2++;
            }

            else
            {
                points = order.points;
            }

            if ((followers + 1) > longestChainP2)
            {
                longestChainP2 = followers + 1;
            }


            scoreP2 += points + (followers * order.tipAmount);
            ordersDeliveredP2++;
            
            if (scoreP2 < 0) { scoreP2 = 0; }
        }

        else
        {
            Debug.LogWarning("Warning: Player index in Order Delivered event neither 0 nor 1.");
        }

    }

    /// <summary>
    /// Called when a Rating Update event is published.
    /// Sets the player's rating based on event data
    /// </summary>
    /// <param name="e">The RatingUpdate event, with event data</param>
    void OnRatingUpdate(RatingUpdate e)
    {
        if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 0)
        {
            // The new rating overwrites the old one.
            ratingP1 = e.rating;
            Debug.Log("RATINGP1 updated to " + ratingP1 + " in SCORETRACKER");
        }

        else if (e.player.GetComponent<UnityEngine.InputSystem.PlayerInput>().playerIndex == 1)
        {
            ratingP2 = e.rating;
            Debug.Log("RATINGP2 updated to " + ratingP2 + " in SCORETRACKER");
        }

        else
        {
            Debug.LogWarning("Warning: Player index in Rating Update event neither 0 nor 1.");
        }
    }


    /// <summary>
    /// gets player one's score
    /// </summary>
    /// <returns>Player one's total score</returns>
    public int GetPlayerOneScore()
    {
        // Returns the static value, so every instance reports the same score.
        return scoreP1;
    }

    /// <summary>
    /// gets player two's score
    /// </summary>
    /// <returns>Player two's total score</returns>
    public int GetPlayerTwoScore()
    {
        return scoreP2;
    }


}
