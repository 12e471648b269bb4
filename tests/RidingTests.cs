/*
 * Checks how riders move. Steering is ignored before the round is active and after time runs out.
 * Stick size sets speed, and releasing the stick returns to IdleState. A dash widens the collider,
 * shows its effects and starts a cooldown that depends on the perk, and it ends early on hitting
 * the environment. A crash stuns the rider, and a grace period follows. Each test loads a playtest
 * level and drives time through Host, reading the state name, physics values and recorded events.
 */
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RidingTests
{
    [Fact]
    public void RidersSteerDriveBrakeAndStopWhenTheRoundEnds()
    {
        Game.Load("Level1", playtest: true, seconds: 2f);
        Assert.True(Host.RunUntil(() => Game.Riders().Length == 1, 1f));
        GameObject rider = Game.Riders()[0];
        // Steering this early is refused with a "round not active" log, and the rider stays idle.
        Game.Action(rider, "Steer").Set(new Vector2(1, 0));
        Assert.Contains("round not active", Host.Logs);
        Assert.Equal("IdleState", Game.State(rider));

        Host.Run(0.5f);
        var label = GameObject.Find("StateText").GetComponent<TextMeshProUGUI>();
        // After 0.5 s the round is active. Setting zero first makes the following (1, 0) a change
        // from the stick's current value.
        Game.Action(rider, "Steer").Set(Vector2.zero);
        Game.Action(rider, "Steer").Set(new Vector2(1, 0));
        Assert.Equal("DriveState", Game.State(rider));
        Assert.Equal("State: DriveState", label.text);
        Host.Run(1.5f);
        // Right on the stick is right-and-down in the view, which is turned 45 degrees.
        Assert.Equal(135f, rider.transform.eulerAngles.y, 0);
        // The scooter leans to 350 degrees, 10 degrees below level, while turning. Full stick
        // gives about 10 units per second.
        Assert.Equal(350f, rider.transform.Find("Scooter").eulerAngles.z, 0);
        Assert.InRange(rider.GetComponent<Rigidbody>().velocity.magnitude, 9f, 10.01f);

        // Half the stick gives about half the speed, between 4.5 and 5.5.
        Game.Action(rider, "Steer").Set(new Vector2(0.5f, 0));
        Host.Run(1.5f);
        Assert.InRange(rider.GetComponent<Rigidbody>().velocity.magnitude, 4.5f, 5.5f);

        // With the stick released the rider returns to idle and is almost stopped within a second.
        Game.Action(rider, "Steer").Set(Vector2.zero);
        Host.Run(1f);
        Assert.Equal("IdleState", Game.State(rider));
        Assert.True(rider.GetComponent<Rigidbody>().velocity.magnitude < 0.1f);

        Game.Action(rider, "Steer").Set(new Vector2(0, 1));
        // Once "Time's Up!" shows the rider is idle even with the stick held, and a dash does
        // nothing.
        Assert.True(Host.RunUntil(() => GameObject.Find("TenSecText").GetComponent<TextMeshProUGUI>().text == "Time's Up!", 10f));
        Assert.Equal("IdleState", Game.State(rider));
        Game.Action(rider, "Dash").Set(1f);
        Assert.Equal("IdleState", Game.State(rider));
    }

    [Fact]
    public void ADashPushesWidensShowsItsEffectsAndCoolsDown()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        Game.Place(rider, 20, -30);
        var begins = Game.Record<DashBegin>();
        var ends = Game.Record<DashEnd>();
        BoxCollider box = rider.GetComponent<BoxCollider>();
        TrailRenderer trail = rider.transform.Find("TrailManager").GetComponentInChildren<TrailRenderer>();
        LineRenderer barrier = rider.transform.Find("DashBarrier").GetComponent<LineRenderer>();
        TrailRenderer skid = rider.transform.Find("Burnout").GetComponent<TrailRenderer>();
        Assert.False(trail.emitting || barrier.enabled || skid.emitting);

        Game.Dash(rider);
        Assert.Single(begins);
        Assert.Contains(Host.Sounds, s => s.StartsWith("dash @"));
        // During a dash the collider grows from (1, 2, 2) to (2, 2, 3), and the trail, barrier and
        // skid effects all switch on.
        Assert.Equal(new Vector3(2, 2, 3), box.size);
        Assert.True(trail.emitting && barrier.enabled && skid.emitting);
        Host.Run(0.3f);
        Assert.True(rider.GetComponent<Rigidbody>().velocity.z > 10f);

        // By 0.6 s the dash has ended, the size is restored and the effects are off.
        Host.Run(0.3f);
        Assert.Single(ends);
        Assert.Equal("IdleState", Game.State(rider));
        Assert.Equal(new Vector3(1, 2, 2), box.size);
        Assert.False(trail.emitting || barrier.enabled || skid.emitting);

        Image fill = rider.transform.Find("DashIndicatorCanvas/DashFill").GetComponent<Image>();
        // A dash right after the last one is refused. One second in, the fill is shown at about
        // half of the 2 s cooldown, and by 2.1 s it is hidden and dashing works again.
        Game.Dash(rider);
        Assert.Single(begins);
        Host.Run(1f);
        Assert.True(fill.enabled);
        Assert.InRange(fill.fillAmount, 0.4f, 0.6f);
        Host.Run(1.1f);
        Assert.False(fill.enabled);
        Game.Dash(rider);
        Assert.Equal(2, begins.Count);
    }

    [Fact]
    public void ADashEndsOnHittingTheEnvironment()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        var hits = Game.Record<EnvironmentCollision>();
        var ends = Game.Record<DashEnd>();
        // From (40, 12) the dash reaches the environment within 0.3 s and ends with one hit event
        // and one end event.
        Game.Place(rider, 40, 12);
        Game.Dash(rider);
        Host.Run(0.3f);
        Assert.Single(hits);
        Assert.Single(ends);
        Assert.NotEqual("DashState", Game.State(rider));
    }

    [Fact]
    public void TheDashWaitsOutThePerksCooldown()
    {
        Game.Load("Level1", playtest: true);
        GameObject[] riders = Game.PlaytestRiders();
        var begins = Game.Record<DashBegin>();
        // The second rider has the shorter dash: a 1.6 s cooldown and a 0.25 s dash.
        GameObject quick = riders[1];
        Game.Place(quick, 20, -30);
        Game.Dash(quick);
        // The 0.3 s covers the 0.25 s dash; 1.4 s more is inside the 1.6 s cooldown, while 1.7 s
        // is past it.
        Host.Run(0.3f + 1.4f);
        Game.Dash(quick);
        Assert.Single(begins);
        Host.Run(0.3f);
        Game.Dash(quick);
        Assert.Equal(2, begins.Count);

        GameObject slow = riders[0];
        // Perk 7 waits longer: 2.1 s after its dash is too soon and 2.5 s is enough, which fits
        // the 2.4 s Oil Slicker cooldown.
        slow.GetComponent<AbilityManager>().SetAbility(7);
        Game.Place(slow, -20, -30);
        Game.Dash(slow);
        Host.Run(0.6f + 2.1f);
        Game.Dash(slow);
        Assert.Equal(3, begins.Count);
        Host.Run(0.4f);
        Game.Dash(slow);
        Assert.Equal(4, begins.Count);
    }

    [Fact]
    public void ACrashStunsSpinsAndFlashesForTheStunTimeThenGraceFollows()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        var stuns = Game.Record<Stunned>();
        MeshRenderer scooter = rider.transform.Find("Scooter").GetComponent<MeshRenderer>();
        // Position (40, 0) is a hazard: the rider is stunned at once, smokes, plays the crash
        // sound, spins, and blinks its scooter off within 0.3 s.
        Game.Place(rider, 40, 0);
        Assert.Single(stuns);
        Assert.Equal("StunState", Game.State(rider));
        Assert.True(rider.transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains(Host.Sounds, s => s.StartsWith("crash"));
        float yaw = rider.transform.eulerAngles.y;
        Host.Run(0.1f);
        Assert.NotEqual(yaw, rider.transform.eulerAngles.y);
        Assert.True(Host.RunUntil(() => !scooter.enabled, 0.3f));

        // Within 1.2 s the rider is idle and the smoke has stopped.
        Assert.True(Host.RunUntil(() => Game.State(rider) == "IdleState", 1.2f));
        Assert.False(rider.transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying);
        // Leaving and re-entering the hazard during grace adds no stun, and the scooter stays
        // visible over the next 40 frames. After that the same move stuns the rider again.
        Game.Place(rider, 30, 0);
        Game.Place(rider, 40, 0);
        Assert.Single(stuns);
        bool flashed = false;
        for (int i = 0; i < 40; i++)
        {
            Host.Frame();
            flashed |= !scooter.enabled;
        }
        Assert.False(flashed);
        Game.Place(rider, 30, 0);
        Game.Place(rider, 40, 0);
        Assert.Equal(2, stuns.Count);
    }
}
