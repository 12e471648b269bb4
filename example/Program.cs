// The example's start: loads a level with the playtest setup's two riders, steers each rider as a
// player's hands would (to a landed order, then to that order's delivery point), runs a short round
// to its end and prints what the game computed.
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        UnityEngine.Random.InitState(7);
        Scenes.SecondsAllotted = 30f;
        Scenes.Setup();
        bool roundOn = false;
        var begun = EventBus.Subscribe<RoundBegun>(_ => roundOn = true);
        var ended = EventBus.Subscribe<RoundEnded>(_ => roundOn = false);

        Host.LoadScene("Level1");
        while (SceneManager.GetActiveScene().name != "TimesUp")
        {
            foreach (PlayerInput rider in UnityEngine.Object.FindObjectsOfType<PlayerInput>())
            {
                if (roundOn) Riders.Steer(rider);
                else if (rider.currentActionMap.FindAction("Steer").IsPressed()) rider.currentActionMap.FindAction("Steer").Set(Vector2.zero);
            }
            Host.Frame();
            if (Time.time > 120f)
            {
                Console.WriteLine("The round did not end.");
                return 1;
            }
        }
        Host.Run(1f);

        Console.WriteLine();
        Console.WriteLine("== Round over ==");
        Console.WriteLine($"Blue: score {ScoreTracker.scoreP1}, delivered {ScoreTracker.ordersDeliveredP1}, rating {ScoreTracker.ratingP1:0.00}, longest chain {ScoreTracker.longestChainP1}");
        Console.WriteLine($"Pink: score {ScoreTracker.scoreP2}, delivered {ScoreTracker.ordersDeliveredP2}, rating {ScoreTracker.ratingP2:0.00}, longest chain {ScoreTracker.longestChainP2}");
        Console.WriteLine("TimesUp: " + GameObject.Find("Title").GetComponent<TextMeshProUGUI>().text);
        bool played = ScoreTracker.ordersDeliveredP1 > 0 && ScoreTracker.ordersDeliveredP2 > 0;
        return played ? 0 : 1;
    }
}

// A player's hands: the stick pushed toward where the rider should go.
public static class Riders
{
    public static void Steer(PlayerInput rider)
    {
        Vector3? target = Target(rider.gameObject);
        InputAction steer = rider.currentActionMap.FindAction("Steer");
        Vector2 stick = target == null ? Vector2.zero : StickToward(rider.transform.position, target.Value);
        if ((stick - steer.ReadValue<Vector2>()).sqrMagnitude > 0.01f || (stick == Vector2.zero) != !steer.IsPressed())
        {
            steer.Set(stick);
        }
    }

    // The carried order's delivery point, or else the nearest landed order nobody holds.
    public static Vector3? Target(GameObject rider)
    {
        Trail trail = rider.GetComponent<Trail>();
        if (trail.FollowersCount() > 0)
        {
            return trail.GetFollowerAtIndex(0).GetComponent<Order>().GetDeliveryPoint().transform.position;
        }
        Order nearest = UnityEngine.Object.FindObjectsOfType<Order>()
            .Where(o => o.canBeCollected && o.holder == null && !o.isInTrail)
            .OrderBy(o => Vector3.Distance(o.transform.position, rider.transform.position))
            .FirstOrDefault();
        return nearest == null ? (Vector3?)null : nearest.transform.position;
    }

    // The stick is read in the view's frame, turned 45 degrees and tilted 37.5; this undoes that.
    public static Vector2 StickToward(Vector3 from, Vector3 to)
    {
        Vector3 d = to - from;
        d.y = 0;
        if (d.magnitude < 0.3f) return Vector2.zero;
        Vector3 v = Quaternion.Euler(0, -45f, 0) * d.normalized;
        var stick = new Vector2(v.x, v.z / Mathf.Cos(37.5f * Mathf.PI / 180f));
        float m = stick.magnitude;
        return new Vector2(stick.x / m, stick.y / m);
    }
}
