/*
 * Checks how riders are set up. Perks change dash timing, size, stacking and score modifiers, and
 * the chosen perk is kept for the next spawn. Riders join in the ready-up scene with colours,
 * cosmetics and devices that carry into the level. The playtest scene spawns preset riders and
 * starts the round. The ready-up scene drives riders off with the truck once everyone is ready.
 * Icons reads the enabled state of each ability icon through the extension method at the end of
 * this file.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// One bool per direct child of the ability icon canvas, in child order.
    /// </summary>
    private static bool[] Icons(GameObject rider) =>
        rider.transform.Find("CustomizationCanvas/AbilityIcons").GetComponentsInChildrenList().Select(i => i.enabled).ToArray();

    [Fact]
    public void PerksCycleApplyRemoveAndAreRememberedForTheNextSpawn()
    {
        Game.Load("Level1");
        GameObject rider = Game.Join();
        AbilityManager perks = rider.GetComponent<AbilityManager>();
        var machine = rider.GetComponent<PlayerStateMachine>();
        Assert.Equal("Default", perks.GetCurrentAbilityName());

        // Stepping down from Default gives Oil Slicker. Its dash cooldown is 2.4 s, 20% over the
        // default 2 s, and it turns on oil dropping.
        perks.DecrementAbility();
        Assert.Equal("Oil Slicker", perks.GetCurrentAbilityName());
        Assert.Contains("+20% dash cooldown", perks.GetCurrentAbilityDescription());
        Assert.True(machine.dropOil);
        Assert.Equal(2.4f, machine.dashCooldown, 4);
        // Exactly one icon is lit, and it is the oil slick one.
        Assert.Equal(1, Icons(rider).Count(on => on));
        Assert.True(rider.transform.Find("CustomizationCanvas/AbilityIcons/oilSlickImage").GetComponent<Image>().enabled);
        // Stepping back up restores Default and undoes both the oil and the longer cooldown.
        perks.IncrementAbility();
        Assert.Equal("Default", perks.GetCurrentAbilityName());
        Assert.False(machine.dropOil);
        Assert.Equal(2f, machine.dashCooldown, 4);

        // Perk 1 shortens the dash to 0.25 s and the cooldown to 1.6 s, 20% under the default.
        perks.SetAbility(1);
        Assert.Equal(0.25f, machine.dashDuration, 4);
        Assert.Equal(1.6f, machine.dashCooldown, 4);
        Transform mesh = rider.GetComponentInChildren<MeshRenderer>().transform;
        float meshHeight = mesh.localPosition.y;
        // Perk 2 scales the rider to 0.8 and its canvas to 1.25. Since 0.8 × 1.25 = 1, the UI
        // keeps its world size, and the collider centre rises from 0.5 to 0.575.
        perks.SetAbility(2);
        Assert.Equal(2f, machine.dashCooldown, 4);
        Assert.Equal(0.8f, rider.transform.localScale.x, 4);
        Assert.Equal(1.25f, rider.transform.Find("CustomizationCanvas").localScale.x, 4);
        Assert.Equal(0.575f, rider.GetComponent<BoxCollider>().center.y, 4);
        // Switching to perk 3 undoes perk 2 completely: the scales, the collider centre and the
        // mesh height all return to their earlier values.
        perks.SetAbility(3);
        Assert.Equal(1f, rider.transform.localScale.x, 4);
        Assert.Equal(1f, rider.transform.Find("CustomizationCanvas").localScale.x, 4);
        Assert.Equal(0.5f, rider.GetComponent<BoxCollider>().center.y, 4);
        Assert.Equal(meshHeight, mesh.localPosition.y, 4);
        Assert.True(rider.GetComponent<Trail>().stackOnTop);
        OrderCollector collector = rider.GetComponent<OrderCollector>();
        perks.SetAbility(4);
        Assert.False(rider.GetComponent<Trail>().stackOnTop);
        // Tuples are (golden, stolen, default, tip). Perk 4 favours golden orders, perk 5 stolen
        // ones, perk 6 tips at 0.6 on everything else, and perk 0 resets all four to 1.
        Assert.Equal((1.5f, 0.8f, 0.8f, 1f), (collector.goldenOrderModifier, collector.stolenOrderModifier, collector.defaultOrderModifier, collector.tipModifier));
        perks.SetAbility(5);
        Assert.Equal((0.8f, 1.5f, 0.8f, 1f), (collector.goldenOrderModifier, collector.stolenOrderModifier, collector.defaultOrderModifier, collector.tipModifier));
        perks.SetAbility(6);
        Assert.Equal((0.6f, 0.6f, 0.6f, 1.5f), (collector.goldenOrderModifier, collector.stolenOrderModifier, collector.defaultOrderModifier, collector.tipModifier));
        perks.SetAbility(0);
        Assert.Equal((1f, 1f, 1f, 1f), (collector.goldenOrderModifier, collector.stolenOrderModifier, collector.defaultOrderModifier, collector.tipModifier));

        // The perk is left on Oil Slicker before the rider is destroyed. Host.Frame lets Unity's
        // deferred Destroy take effect, and the next rider to join starts with that same perk and
        // its cooldown.
        perks.DecrementAbility();
        Object.Destroy(rider);
        Host.Frame();
        GameObject again = Game.Join();
        Assert.Equal("Oil Slicker", again.GetComponent<AbilityManager>().GetCurrentAbilityName());
        Assert.Equal(2.4f, again.GetComponent<PlayerStateMachine>().dashCooldown, 4);
    }

    [Fact]
    public void JoiningRidersAreCustomisedPlacedAndRejoinOnTheirDevices()
    {
        Game.Load("LevelSelect");
        Gamepad pad = Gamepad.Add();
        Host.Run(0.6f);
        Game.Click("Level1");
        // Clicking a level first leads to the ReadyUp scene, where riders join.
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "ReadyUp", 2f));
        var spawned = Game.Record<PlayerSpawned>();
        // The first rider joins on the keyboard and the second takes the added gamepad. A third
        // join returns null and joining is switched off, so two riders are the limit here.
        GameObject blue = Game.Join(Keyboard.current);
        GameObject pink = Game.Join();
        Assert.Null(Game.Join());
        Assert.False(PlayerInputManager.instance.joiningEnabled);
        Assert.Equal(2, spawned.Count);
        Assert.Equal(2, Host.Sounds.Count(s => s.StartsWith("spawn @")));
        Assert.Equal(Keyboard.current, blue.GetComponent<PlayerInput>().devices[0]);
        Assert.Equal(pad, pink.GetComponent<PlayerInput>().devices[0]);

        Transform scooter = pink.transform.Find("Scooter");
        // The second rider's colour, PlayerColor[1], goes on its scooter, panel and hat. Hat 0 is
        // active by default, and the dash barrier and order indicators use that player's index 1
        // materials.
        Assert.Equal(Scenes.PlayerColor[1], scooter.GetComponent<MeshRenderer>().materials[0].color);
        Assert.Equal(Scenes.PlayerColor[1], pink.transform.Find("CustomizationCanvas/Customization/Selectors/Panel").GetComponent<Image>().color);
        Transform hats = scooter.Find("Hats(Clone)");
        Assert.True(hats.GetChild(0).gameObject.activeSelf && !hats.GetChild(1).gameObject.activeSelf);
        Assert.Equal(Scenes.PlayerColor[1], hats.GetChild(2).GetComponent<MeshRenderer>().material.color);
        Assert.True(Game.Has(pink.transform.Find("DashBarrier").GetComponent<LineRenderer>(), Scenes.Barrier[1]));
        OrderCollector collector = pink.GetComponent<OrderCollector>();
        Assert.Equal((Scenes.PlayerColor[1], Scenes.Outline[1], Scenes.FadedGlow[1]), (collector.color, collector.orderIndicator, collector.fadedOrderIndicator));
        Assert.Equal("Default", pink.GetComponent<AbilityManager>().GetCurrentAbilityName());
        // Game.Get reads the skinMaterial field of the SkinManager.
        Assert.StartsWith("Skin", Game.Get<Material>(pink.GetComponent<SkinManager>(), "skinMaterial").name);

        // Choosing hat 2, trail 1 and skin 1 for the first rider; the asserts after loading the
        // level confirm the hat and trail carried over.
        EventBus.Publish(new HatChanged(blue, 2));
        EventBus.Publish(new TrailChanged(blue, 1));
        EventBus.Publish(new SkinChanged(blue, 1));
        Host.Run(3f);
        Object.FindObjectOfType<ReadyUpManager>().ToggleReady(blue);
        Object.FindObjectOfType<ReadyUpManager>().ToggleReady(pink);
        // Once both riders are ready the level loads within 6 s, and 0.7 s more lets the riders
        // appear.
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "Level1", 6f));
        Host.Run(0.7f);

        GameObject[] riders = Game.Riders();
        Assert.Equal(2, riders.Length);
        // Riders keep their join order and devices into the level, and the first spawns at (-4,
        // 0.5, -8).
        Assert.Equal(Keyboard.current, riders[0].GetComponent<PlayerInput>().devices[0]);
        Assert.Equal(pad, riders[1].GetComponent<PlayerInput>().devices[0]);
        Assert.Equal(new Vector3(-4, 0.5f, -8), riders[0].transform.position);
        Assert.True(riders[0].transform.Find("Scooter/Hats(Clone)").GetChild(2).gameObject.activeSelf);
        Transform trails = riders[0].transform.Find("TrailManager").GetChild(0);
        // Trail 1 is the active one and uses the first player's trail material; the trail holder
        // sits 1 unit behind and 0.2 up.
        Assert.True(trails.GetChild(1).gameObject.activeSelf && !trails.GetChild(0).gameObject.activeSelf);
        Assert.True(Game.Has(trails.GetChild(1).GetComponent<TrailRenderer>(), Scenes.TrailMaterial[0]));
        Assert.Equal(new Vector3(0, 0.2f, -1f), trails.localPosition);
    }

    [Fact]
    public void ThePlaytestSetupJoinsPresetRidersBeginsTheRoundAndHidesItsUi()
    {
        Game.Load("Level1", playtest: true);
        Testing testing = Object.FindObjectOfType<Testing>();
        // The flags are set before the first frame, so the timer, countdowns, coins and pause menu
        // never appear.
        foreach (string flag in new[] { "disableTimer", "disableGifPopups", "disableCountdown", "disableCoins" }) Host.Set(testing, flag, true);
        var begun = Game.Record<RoundBegun>();
        Host.Frame();
        foreach (string hidden in new[] { "Timer", "CountdownWithGifs", "CountdownOnly", "ScoreCoins", "PauseMenu" }) Assert.Null(GameObject.Find(hidden));
        GameObject[] riders = Game.PlaytestRiders();
        Assert.Single(begun);
        // The preset riders come with Tip Solicitor, whose 0.6/1.5 modifiers OrderTests relies on,
        // and Shorter Dash, plus hat and trail choices.
        Assert.Equal(new[] { "Tip Solicitor", "Shorter Dash" }, riders.Select(r => r.GetComponent<AbilityManager>().GetCurrentAbilityName()));
        Assert.True(riders[0].transform.Find("Scooter/Hats(Clone)").GetChild(1).gameObject.activeSelf);
        Assert.True(riders[1].transform.Find("Scooter/Hats(Clone)").GetChild(2).gameObject.activeSelf);
        Assert.True(riders[1].transform.Find("TrailManager").GetChild(0).GetChild(1).gameObject.activeSelf);
        // Steering at once gives DriveState because the round has already begun, unlike the first
        // steer in RidingTests.
        Game.Action(riders[0], "Steer").Set(new Vector2(0, 1));
        Assert.Equal("DriveState", Game.State(riders[0]));
    }

    [Fact]
    public void ReadyUpDrivesEveryoneUpAndAwayToTheChosenLevel()
    {
        Game.Load("LevelSelect");
        Host.Run(0.6f);
        Game.Click("Level2");
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "ReadyUp", 2f));
        var arrived = Game.Record<PlayerArrivedAtDrive>();
        var ready = Game.Record<PlayerReady>();
        var allReady = Game.Record<AllPlayersReady>();
        GameObject[] riders = { Game.Join(), Game.Join() };
        // Both riders must reach the drive within 5 s. They end 6 units apart in z, and each has a
        // single trail object.
        Assert.True(Host.RunUntil(() => arrived.Count == 2, 5f));
        Assert.All(riders, r => Assert.Equal(1, r.transform.Find("TrailManager").childCount));
        Assert.Equal(6f, riders[1].transform.position.z - riders[0].transform.position.z, 1);
        Transform truck = GameObject.Find("Truck").transform;
        float gap = riders[0].transform.position.z - truck.position.z;
        Host.Run(0.5f);
        // The gap to the truck holds over 0.5 s, so the riders move with the truck.
        Assert.Equal(gap, riders[0].transform.position.z - truck.position.z, 2);

        ReadyUpManager manager = Object.FindObjectOfType<ReadyUpManager>();
        // Ready, unready, then ready for the other rider gives events true, false, true. No
        // AllPlayersReady is raised, because the first rider ends unready.
        manager.ToggleReady(riders[0]);
        manager.ToggleReady(riders[0]);
        manager.ToggleReady(riders[1]);
        Assert.Equal(new[] { true, false, true }, ready.Select(r => r.ready));
        Assert.Empty(allReady);
        Assert.Contains(Host.Sounds, s => s.StartsWith("ready"));

        GameObject camera = GameObject.Find("Main Camera");
        // Before everyone is ready, the camera follows 20 units behind the truck in z.
        Assert.Equal(-20f, camera.transform.position.z - truck.position.z, 3);
        // The last toggle makes everyone ready: one AllPlayersReady event, the truck mover at
        // speed 20, camera following off, and Level2 loaded within 5 s.
        manager.ToggleReady(riders[0]);
        Assert.Single(allReady);
        Assert.Contains(Host.Sounds, s => s.StartsWith("all-ready"));
        Assert.Equal(20f, Object.FindObjectOfType<MoveObjectOnceSpawned>().speed);
        Assert.False(camera.GetComponent<MaintainFollowDistance>().enabled);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "Level2", 5f));
    }
}

public static class TransformExtensions
{
    /// <summary>
    /// Collects the Image on each direct child only, in child order; the parent's own Image and
    /// deeper descendants are left out, unlike GetComponentsInChildren.
    /// </summary>
    public static Image[] GetComponentsInChildrenList(this Transform parent) =>
        Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<Image>()).ToArray();
}
