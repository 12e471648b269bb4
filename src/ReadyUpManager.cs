using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which joined riders are ready in ReadyUp; once all are, the group drives away and the
/// level chosen before ReadyUp loads.
/// </summary>
public class ReadyUpManager : MonoBehaviour
{
    [SerializeField] private float driveAwayTime = 3f;

    private List<GameObject> joinedPlayers = new List<GameObject>();
    private HashSet<GameObject> readyPlayers = new HashSet<GameObject>();
    private bool allReady = false;
    private Subscription<PlayerSpawned> playerSpawnedSubscription;

    void Awake()
    {
        playerSpawnedSubscription = EventBus.Subscribe<PlayerSpawned>(_OnPlayerSpawned);
    }

    private void _OnPlayerSpawned(PlayerSpawned e)
    {
        joinedPlayers.Add(e.player);
    }

    public void ToggleReady(GameObject player)
    {
        // Once all are ready, toggles are ignored, so no one can back out during the drive-away.
        if (allReady)
        {
            return;
        }
        // Add gives false when the player is already in the set, so a second toggle un-readies
        // them.
        bool ready = readyPlayers.Add(player);
        if (!ready)
        {
            readyPlayers.Remove(player);
        }
        EventBus.Publish(new PlayerReady(player, ready));

        // The counts match only when every joined rider is ready, provided only joined riders call
        // ToggleReady.
        if (readyPlayers.Count == joinedPlayers.Count)
        {
            allReady = true;
            EventBus.Publish(new AllPlayersReady());
            StartCoroutine(DriveAway());
        }
    }

    private IEnumerator DriveAway()
    {
        yield return new WaitForSeconds(driveAwayTime);
        // The scene loaded is the one SceneTransitions recorded before ReadyUp, not a level picked
        // here.
        SceneTransitions.Instance.SwitchScene(SceneTransitions.nextScene);
    }
}
