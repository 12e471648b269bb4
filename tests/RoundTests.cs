/*
 * Plays a round of Level1 through the Game and Host helpers and checks the start countdown, the
 * round clock, order spawning tied to delivery points, how an order lands and hovers, and golden
 * orders. Each test loads the level and sets up its event recorders before any time runs. It then
 * advances simulated seconds with Host.Run or RunUntil and checks scene objects, the recorded
 * events, and the sounds and messages that Host logs.
 */
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void TimerCountsDownTheRoundAndEndsIt()
    {
        // A 12-second round, so before play the clock sits at its pre-round position and shows the
        // full time.
        Game.Load("Level1", seconds: 12f);
        var begun = Game.Record<RoundBegun>();
        var ready = Game.Record<PlayersReady>();
        var ended = Game.Record<RoundEnded>();
        GameObject clock = GameObject.Find("Clock");
        var clockText = GameObject.Find("ClockText").GetComponent<TextMeshProUGUI>();
        var tenSec = GameObject.Find("TenSecText").GetComponent<TextMeshProUGUI>();
        Assert.Equal(new Vector3(-193f, -190f, 100), clock.transform.localPosition);
        Assert.Equal("12", clockText.text);

        // Halfway through the second countdown second the overlay reads "2"; by 6.6 s it is gone,
        // the round has begun once, and the clock has moved and scaled to its in-round spot.
        Host.Run(1.5f);
        Assert.Equal("2", GameObject.Find("CountdownWithGifs").GetComponentInChildren<TextMeshProUGUI>().text);
        Host.Run(5.1f);
        Assert.Null(GameObject.Find("CountdownWithGifs"));
        Assert.Single(begun);
        Assert.Single(ready);
        Assert.Equal(new Vector3(-239.9f, -13.5f, 100), clock.transform.localPosition);
        Assert.Equal(new Vector3(15, 15, 20), clock.transform.localScale);

        // 5.9 seconds are left, shown rounded up.
        Host.Run(6f);
        // At 12.6 s the round started near 6.5 s, so the slider's fraction left is about 5.9 / 12
        // = 0.49.
        Assert.InRange(GameObject.Find("Timer").GetComponent<Slider>().value, 0.48f, 0.5f);
        Assert.Equal("6", clockText.text);
        Assert.Equal("6", tenSec.text);
        Assert.Empty(ended);

        // 6.1 s is more than the 5.9 s left, so by now the round has ended exactly once.
        Host.Run(6.1f);
        Assert.Single(ended);
        Assert.Equal("Time's Up!", tenSec.text);
        Assert.Equal(100, tenSec.fontSize);
        // These counts cover every sound logged since the level loaded.
        Assert.Equal(7, Host.Sounds.Count(s => s.StartsWith("tick @")));
        Assert.Equal(3, Host.Sounds.Count(s => s.StartsWith("tick-high")));
        Assert.Contains(Host.Sounds, s => s.StartsWith("times-up"));
        // RunUntil gives the TimesUp scene at most 3 more seconds to become active.
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "TimesUp", 3f));
    }

    [Fact]
    public void SpawnersLaunchOrdersBoundToFreePointsWhileTheRoundRuns()
    {
        Game.Load("Level1", playtest: true);
        var spawned = Game.Record<OrderSpawned>();
        GameObject[] riders = Game.PlaytestRiders();
        // After 4 s two orders exist, each on its own delivery point, and the three points still
        // free bring the level's total to five.
        Host.Run(4f);
        Order[] orders = Object.FindObjectsOfType<Order>();
        Assert.Equal(new[] { "order_0", "order_1" }, orders.Select(o => o.name).OrderBy(n => n));
        Assert.Equal(2, spawned.Count);
        Assert.Equal(2, orders.Select(o => o.GetDeliveryPoint()).Distinct().Count());
        Assert.All(orders, o => Assert.True(o.GetDeliveryPoint().GetInUse()));
        Assert.All(orders, o => Assert.True(o.GetSpawnedFromPoint().IsInUse()));
        Assert.Equal(3, Object.FindObjectsOfType<DeliveryPoint>().Count(p => !p.GetInUse()));

        // Collecting an order releases the point it spawned from, and another order appears within
        // 2.5 s.
        Order first = Game.Collect(riders[0]);
        Assert.False(first.GetSpawnedFromPoint().IsInUse());
        Host.Run(2.5f);
        Assert.NotNull(GameObject.Find("order_2"));
    }

    [Fact]
    public void ASpawnerWithNoFreePointSpawnsNothingAndFreesItself()
    {
        Game.Load("Level1");
        // One frame runs first so the scene is set up before every point is marked in use.
        Host.Frame();
        foreach (DeliveryPoint point in Object.FindObjectsOfType<DeliveryPoint>()) point.SetInUse(true);
        OrderSpawner spawner = Object.FindObjectOfType<OrderSpawner>();
        // With no point free, Spawn makes nothing, logs the reason and releases the spawner.
        spawner.Spawn(7);
        Assert.Null(GameObject.Find("order_7"));
        Assert.False(spawner.IsInUse());
        Assert.Contains("no free delivery points", Host.Logs);

        DeliveryPoint freed = Object.FindObjectsOfType<DeliveryPoint>()[2];
        freed.SetInUse(false);
        // GetDeliveryPointIfAvailable also claims the point it returns, so a second call finds
        // none free.
        Assert.Equal(freed, spawner.GetDeliveryPointIfAvailable());
        Assert.True(freed.GetInUse());
        Assert.Null(spawner.GetDeliveryPointIfAvailable());

        // A building a hair off a quarter turn still launches toward its facing side.
        OrderSpawner turned = null;
        Host.Build(() =>
        {
            GameObject building = Scenes.Obj("Turned", new Vector3(30, 0, 30));
            building.transform.rotation = Quaternion.Euler(0, 90.0001f, 0);
            turned = Scenes.Add<OrderSpawner>(Scenes.Obj("Spawner", new Vector3(30, 1, 30), building), ("spawnablePrefab", Scenes.OrderPrefab));
        });
        // Frees the point claimed above again so the new spawner has exactly one to use.
        freed.SetInUse(false);
        turned.Spawn(8);
        // Velocity is compared exactly, so the extra 0.0001 degrees must add nothing to the x or z
        // part.
        Assert.Equal(new Vector3(0, 2, -2), GameObject.Find("order_8").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ALaunchedOrderLandsThenHoversAndSpins()
    {
        Game.Load("Level1", playtest: true);
        Game.PlaytestRiders();
        Order order = Object.FindObjectsOfType<Order>().First();
        // Orders cannot be collected while in the air; landing must make them collectable within 3
        // s.
        Assert.False(order.canBeCollected);
        Assert.True(Host.RunUntil(() => order.canBeCollected, 3f));
        float landedAt = order.transform.position.y;
        Assert.True(order.GetComponent<BoxCollider>().isTrigger);
        Assert.True((order.GetComponent<Rigidbody>().constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition);
        Host.Run(1.5f);
        // The order rises 1 unit over 1.5 s even though its physics position stays frozen after
        // landing.
        Assert.Equal(landedAt + 1f, order.transform.position.y, 3);
        float yaw = order.transform.eulerAngles.y;
        Host.Run(0.5f);
        // A 15-degree turn in 0.5 s is a spin of 30 degrees per second, checked to whole degrees.
        Assert.Equal(15f, Mathf.Abs(order.transform.eulerAngles.y - yaw), 0);
    }

    [Fact]
    public void GoldenOrdersAreWorthMoreAndShine()
    {
        // A golden chance of 1 makes every spawned order golden.
        Game.Load("Level1", playtest: true, golden: 1f);
        Game.PlaytestRiders();
        Order order = Object.FindObjectsOfType<Order>().First();
        Assert.True(order.isSpecial);
        Assert.Equal(10, order.points);
        Assert.True(Game.Has(order.GetComponentInChildren<MeshRenderer>(), Scenes.GoldenMaterial));
        Assert.NotNull(order.transform.Find("GoldenSparkles(Clone)"));
        Transform light = order.transform.Find("BonusLight(Clone)");
        Assert.Equal(new Vector3(0, 1, 0), light.localPosition);
        var probe = order.GetComponent<ReflectionProbe>();
        Assert.Equal(UnityEngine.Rendering.ReflectionProbeMode.Realtime, probe.mode);
        Assert.Equal(UnityEngine.Rendering.ReflectionProbeRefreshMode.EveryFrame, probe.refreshMode);
        Assert.Contains(Host.Sounds, s => s.StartsWith("golden-spawned"));
    }
}
