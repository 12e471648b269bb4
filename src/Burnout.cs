/*
 * Turns this object's skid trail on when its parent car starts a dash and off when the dash ends.
 * Dash events for other cars are ignored.
 */
using UnityEngine;

public class Burnout : MonoBehaviour
{
    private Subscription<DashBegin> dash_begin_subscription;
    private Subscription<DashEnd> dash_end_subscription;
    
    private TrailRenderer skid;

    private void Awake()
    { 
        skid = GetComponent<TrailRenderer>();
        
        dash_begin_subscription = EventBus.Subscribe<DashBegin>(_OnDashBegin);
        dash_end_subscription = EventBus.Subscribe<DashEnd>(_OnDashEnd);

        // The trail starts off, so skid marks appear only between a DashBegin and a DashEnd.
        skid.emitting = false;
    }

    private void _OnDashBegin(DashBegin e)
    {
        // The event player's transform must be this object's direct parent, so the trail object
        // has to sit one level under the car.
        if (e.player.transform == gameObject.transform.parent)
        {
            skid.emitting = true;
        }
    }
    
    private void _OnDashEnd(DashEnd e)
    {
        if (e.player.transform == gameObject.transform.parent)
        {
             skid.emitting = false;
        }
    }
}
