/*
 * Shows its LineRenderer only while the parent player is dashing: the line is hidden in Awake,
 * enabled on that player's DashBegin and disabled on its DashEnd.
 */
using UnityEngine;

public class DashBarrier : MonoBehaviour
{
    private LineRenderer line;
    private GameObject player;
    private Subscription<DashBegin> dash_begin_subscription;
    private Subscription<DashEnd> dash_end_subscription;

    void Awake()
    {
        line = GetComponent<LineRenderer>();
        dash_begin_subscription =
            EventBus.Subscribe<DashBegin>(_OnDashBegin);
        dash_end_subscription =
            EventBus.Subscribe<DashEnd>(_OnDashEnd);
        line.enabled = false;
    }


    private void _OnDashBegin(DashBegin e)
    {
        // Ignores other players' dashes by comparing the event's player to this object's parent.
        if (e.player.transform == gameObject.transform.parent)
        {
            line.enabled = true;
        }
    }

    private void _OnDashEnd(DashEnd e)
    {
        if (e.player.transform == gameObject.transform.parent)
        {
            line.enabled = false;
        }
    }
}
