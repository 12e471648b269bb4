using UnityEngine;
using TMPro;

/// <summary>
/// Shows the rider's current state name on a label, updated from each StateChangedEvent, for
/// example "State: DriveState".
/// </summary>
public class UIController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI stateText;
    private Subscription<StateChangedEvent> stateEventSubscription;

    // Start is called before the first frame update
    void Start()
    {
        stateEventSubscription = EventBus.Subscribe<StateChangedEvent>(_StateChanged);
    }

    private void _StateChanged(StateChangedEvent e)
    {
        stateText.text = "State: " + e.ToString();
    }

    void OnDestroy()
    {
        // Unsubscribing stops the bus calling into a destroyed label.
        EventBus.Unsubscribe(stateEventSubscription);
    }
}
