/*
 * Checks the order lifecycle in a playtest level. Orders are collected into a trail or a stack,
 * delivered for points and tips, stolen by a dash or a trail hit, scattered by a hazard, and
 * dropped out of bounds. Each test loads the level afresh and takes its riders from the playtest
 * setup. It then advances time with Host.Run, Host.Frame or Host.RunUntil and asserts on
 * components, recorded events, Host.Sounds and the static ScoreTracker counters. The exact counter
 * values assume each load starts them at zero. Game.Record is called before the action under test
 * so its list holds the events that action raises.
 */
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class OrderTests
{
    [Fact]
    public void RidingIntoALandedOrderPutsItInTheTrail()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        Order order = Game.Collect(rider);
        // Index 0 means the order is the first follower, directly behind the rider.
        Assert.Equal(0, rider.GetComponent<Trail>().GetFollowerIndex(order.gameObject));
        // A trailing order stays active but kinematic, so physics does not push it; only the trail
        // moves it, as the distance check below relies on.
        Assert.True(order.isInTrail && order.gameObject.activeSelf && order.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(new[] { order }, Game.Carried(rider));
        // The delivery point for this order is marked with the first player's outline material,
        // and the order's light takes that player's colour.
        Assert.True(Game.Has(order.GetDeliveryPoint().GetComponentInChildren<MeshRenderer>(), Scenes.Outline[0]));
        Assert.Equal(Scenes.PlayerColor[0], order.GetComponent<Light>().color);
        Assert.Contains(Host.Sounds, s => s.StartsWith("pickup"));

        // After a move and two seconds, the trail has settled with its follower 3 units behind.
        // The comparison is rounded to whole units (precision 0), so small lag is tolerated.
        Game.Place(rider, 20, -20);
        Host.Run(2f);
        Assert.Equal(3f, Vector3.Distance(rider.transform.position, order.transform.position), 0);
    }

    [Fact]
    public void WithTheStackPerkOrdersStackOnTheRider()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        // Perk 3 is the one that sets the trail's stackOnTop flag, as PlayerTests checks.
        rider.GetComponent<AbilityManager>().SetAbility(3);
        Order order = Game.Collect(rider);
        // One frame lets the stack place the order before its light and position are read; a
        // stacked order sits on the rider's x to three decimals and wholly above its collider.
        Host.Frame();
        Assert.False(order.GetComponent<Light>().enabled);
        Assert.Equal(rider.transform.position.x, order.transform.position.x, 3);
        Assert.True(order.GetComponent<BoxCollider>().bounds.min.y > rider.GetComponent<BoxCollider>().bounds.max.y);
    }

    [Fact]
    public void DeliveringScoresWithTipsAndShowsIt()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        var delivered = Game.Record<OrderDelivered>();
        Order first = Game.Collect(rider);
        Order second = Game.Collect(rider);
        DeliveryPoint point = first.GetDeliveryPoint();
        // Only the first order is delivered; the second stays carried, which is what the tip is
        // paid on.
        Game.Deliver(rider, first);

        // The rider's tip perk: 5 points times 0.6, and a tip of 2 times 1.5 for the other order.
        Assert.Equal(3 + 3, ScoreTracker.scoreP1);
        Assert.Equal(1, ScoreTracker.ordersDeliveredP1);
        Assert.Single(delivered);
        // Delivering frees the point and takes its outline away, so it can be handed out again.
        Assert.False(point.GetInUse());
        Assert.False(Game.Has(point.GetComponentInChildren<MeshRenderer>(), Scenes.Outline[0]));
        Assert.Equal(new[] { second }, Game.Carried(rider));
        Assert.Equal(1, rider.GetComponent<Trail>().FollowersCount());
        Assert.Equal(1, rider.GetComponent<PlayerRating>().numOrdersDelivered);
        // The money popup shows only the base 3; the tip comes later in its own popup.
        Assert.Equal("+$3", GameObject.Find("MoneyPopup(Clone)").GetComponent<TextMeshPro>().text);
        Assert.Equal(new Vector3(point.transform.position.x, 5, point.transform.position.z), GameObject.Find("DeliveryConfetti(Clone)").transform.position);
        Assert.Contains(Host.Sounds, s => s.StartsWith("deliver @"));
        // After 0.6 s the delivered order has been destroyed, which Unity's overloaded bool
        // reports as false, and the tip popup and a single tip sound have appeared. The first coin
        // then shows the full 3 + 3.
        Host.Run(0.6f);
        Assert.False(first);
        Assert.Equal("+$3 TIP!", GameObject.Find("TipPopup(Clone)").GetComponent<TextMeshPro>().text);
        Assert.Single(Host.Sounds, s => s.StartsWith("tip"));
        Assert.Equal("6", GameObject.Find("Coin 0").GetComponentInChildren<TextMeshProUGUI>().text);
        // Two more seconds and the money popup is gone.
        Host.Run(2f);
        Assert.Null(GameObject.Find("MoneyPopup(Clone)"));
    }

    [Fact]
    public void EachKindOfOrderScoresWithItsPerkModifier()
    {
        Game.Load("Level1", playtest: true);
        // The second rider is used, so all scoring lands in the P2 counters and the last check can
        // confirm P1 stays at 0.
        GameObject rider = Game.PlaytestRiders()[1];
        AbilityManager perks = rider.GetComponent<AbilityManager>();
        // Each call sets a perk, collects a fresh order, overrides its kind, points and stolen
        // flag, delivers it and returns only the score gained, so earlier calls do not affect the
        // result.
        int Score(int perk, bool golden, bool stolen)
        {
            perks.SetAbility(perk);
            Order order = Game.Collect(rider);
            order.isSpecial = golden;
            order.points = golden ? 10 : 5;
            order.stolen = stolen;
            int before = ScoreTracker.scoreP2;
            Game.Deliver(rider, order);
            return ScoreTracker.scoreP2 - before;
        }
        // With perk 0 all modifiers are 1: a plain order scores 5 and a stolen one 10, double its
        // points. Perk 4 gives golden 10 × 1.5 = 15 and plain 5 × 0.8 = 4. Perk 5 gives golden 10
        // × 0.8 = 8. A stolen order under perk 5 scores 14, not 15, which fits 5 × 1.5 = 7.5 being
        // cut to 7 and then doubled.
        Assert.Equal(5, Score(0, false, false));
        Assert.Equal(10, Score(0, false, true));
        Assert.Equal(15, Score(4, true, false));
        Assert.Equal(4, Score(4, false, false));
        Assert.Equal(14, Score(5, false, true));
        Assert.Equal(8, Score(5, true, false));
        // Only the two calls with stolen set count as stolen deliveries.
        Assert.Equal(2, ScoreTracker.ordersStolenP2);
        Assert.Equal(0, ScoreTracker.scoreP1);
    }

    // The first rider carries an order, its trail settled behind it; the second stands to its
    // left, facing it.
    private static Order FaceOff(GameObject[] riders)
    {
        Order order = Game.Collect(riders[0]);
        Game.Place(riders[0], 20, -20);
        Host.Run(2f);
        // At x 16.5 the second rider is 3.5 units left of the first, and the 90 degree turn points
        // it along +x toward that rider.
        Game.Place(riders[1], 16.5f, -20, 90f);
        return order;
    }

    [Fact]
    public void DashingIntoARiderTakesAllItsOrdersAndCountsTheSteal()
    {
        Game.Load("Level1", playtest: true);
        GameObject[] riders = Game.PlaytestRiders();
        var steals = Game.Record<OrderStolen>();
        Order order = FaceOff(riders);
        Game.Dash(riders[1]);
        // RunUntil returns false if the order has not changed hands within 0.5 s, which fails the
        // test.
        Assert.True(Host.RunUntil(() => order.holder == riders[1], 0.5f));
        Assert.True(order.stolen);
        Assert.Empty(Game.Carried(riders[0]));
        Assert.Equal(new[] { order }, Game.Carried(riders[1]));
        Assert.Equal(0, riders[1].GetComponent<Trail>().GetFollowerIndex(order.gameObject));
        // The rider that was hit is stunned, while its order moves to the head of the dasher's
        // trail.
        Assert.Equal("StunState", Game.State(riders[0]));
        Assert.Single(steals);
        Assert.Equal(1, riders[1].GetComponent<PlayerRating>().numStolen);
        Assert.Equal(1, riders[0].GetComponent<PlayerRating>().numHadStolen);
        Assert.Contains(Host.Sounds, s => s.StartsWith("player-hit"));
    }

    [Fact]
    public void WhenBothRidersDashBothAreStunnedAndNothingIsTaken()
    {
        Game.Load("Level1", playtest: true);
        GameObject[] riders = Game.PlaytestRiders();
        var contacts = Game.Record<PlayerCollision>();
        Order order = FaceOff(riders);
        Game.Dash(riders[0]);
        Game.Dash(riders[1]);
        // Waiting for the first contact and then one more frame gives both riders time to enter
        // their stun. Assert.Single then shows the pair raises one collision event, not one per
        // rider.
        Assert.True(Host.RunUntil(() => contacts.Count > 0, 0.5f));
        Host.Frame();
        Assert.Single(contacts);
        Assert.True(contacts[0].bothDashing);
        Assert.All(riders, r => Assert.Equal("StunState", Game.State(r)));
        Assert.Equal(riders[0], order.holder);
        Assert.False(order.stolen);
    }

    [Fact]
    public void RidingIntoATrailKnocksThatOrderAndThoseBehindToTheHitter()
    {
        Game.Load("Level1", playtest: true);
        GameObject[] riders = Game.PlaytestRiders();
        var hits = Game.Record<TrailCollision>();
        Order first = Game.Collect(riders[0]);
        Order second = Game.Collect(riders[0]);
        Game.Place(riders[0], 20, -20);
        // Three seconds lets both followers settle behind the first rider before the second rider
        // is dropped onto the first order.
        Host.Run(3f);
        Game.Place(riders[1], first.transform.position.x, first.transform.position.z);
        Assert.Single(hits);
        Assert.Empty(Game.Carried(riders[0]));
        Assert.Equal(0, riders[0].GetComponent<Trail>().FollowersCount());
        // Hitting the first follower takes it and every order behind it, in their trail order, and
        // marks them all stolen.
        Assert.Equal(new[] { first, second }, Game.Carried(riders[1]));
        Assert.True(first.stolen && second.stolen);
        Assert.Equal(riders[1], second.holder);
        Assert.Contains(Host.Sounds, s => s.StartsWith("trail-hit"));
    }

    [Fact]
    public void AHazardScattersTheOrdersWhichBlinkThenSettle()
    {
        Game.Load("Level1", playtest: true);
        GameObject[] riders = Game.PlaytestRiders();
        GameObject rider = riders[0];
        Order[] orders = { Game.Collect(rider), Game.Collect(rider) };
        // Position (40, 0) is the hazard used again in the crash test in RidingTests; the orders
        // leave the rider at once and cannot be collected yet.
        Game.Place(rider, 40, 0);
        Assert.Empty(Game.Carried(rider));
        Assert.All(orders, o => Assert.True(o.holder == null && !o.isInTrail && !o.canBeCollected));
        Assert.Equal(0, rider.GetComponent<Trail>().FollowersCount());
        Host.Run(0.3f);
        Assert.True(Vector3.Distance(orders[0].transform.position, orders[1].transform.position) > 0.5f);
        Assert.All(orders, o => Assert.True(o.GetComponent<Rigidbody>().velocity.magnitude > 1f));
        Assert.Equal(1, ScoreTracker.hazardsHitP1);
        Assert.Equal(1, rider.GetComponent<PlayerRating>().hazardsHit);
        Assert.Equal(0, riders[1].GetComponent<PlayerRating>().hazardsHit);
        // Scattered orders lose the player colour and glow white.
        Assert.Equal(Color.white, orders[0].GetComponent<Light>().color);

        // By 1.1 s in total, the orders have stopped, are visible again after blinking, and can be
        // collected.
        Host.Run(0.8f);
        Assert.All(orders, o => Assert.True(o.canBeCollected));
        Assert.All(orders, o => Assert.Equal(Vector3.zero, o.GetComponent<Rigidbody>().velocity));
        Assert.All(orders, o => Assert.True(o.GetComponentInChildren<MeshRenderer>().enabled));
    }

    [Fact]
    public void PickingUpYourOwnDroppedOrderIsNoSteal()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        var steals = Game.Record<OrderStolen>();
        Order order = Game.Collect(rider);
        Game.Place(rider, 40, 0);
        // 1.2 s is past the 1.1 s after which scattered orders can be collected again, so the
        // rider can pick this one up.
        Host.Run(1.2f);
        Game.Place(rider, order.transform.position.x, order.transform.position.z);
        Assert.Equal(rider, order.holder);
        Assert.Empty(steals);
        Assert.Equal(0, rider.GetComponent<PlayerRating>().numStolen);
    }

    [Fact]
    public void ARiderOutOfBoundsDropsItsOrdersAndRespawns()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        Order order = Game.Collect(rider);
        // A y of -20 is out of bounds in the level, and one frame is enough to respawn the rider
        // at (-4, 0.5, -8), the same spawn point PlayerTests expects.
        rider.transform.position = new Vector3(20, -20, 20);
        Host.Frame();
        Assert.Equal(new Vector3(-4, 0.5f, -8), rider.transform.position);
        Assert.Empty(Game.Carried(rider));
        Assert.Null(order.holder);
        // The dropped order is retagged Garbage and its delivery point is freed.
        Assert.Equal("Garbage", order.tag);
        Assert.False(order.GetDeliveryPoint().GetInUse());

        // In the ReadyUp scene the same fall is not handled, so the rider is left at y -20.
        Game.Load("ReadyUp");
        GameObject allowed = Game.Join();
        allowed.transform.position = new Vector3(20, -20, 20);
        Host.Frame();
        Assert.Equal(-20, allowed.transform.position.y);
    }
}
