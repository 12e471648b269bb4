using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out order ids and, from RoundBegun until RoundEnded, has a free order spawner spawn an
/// order every spawnInterval.
/// </summary>
public class OrderSpawnController : MonoBehaviour
{
    [SerializeField] private OrderSpawner[] orderSpawners;
    [SerializeField] private float spawnInterval = 2f;

    private int nextId = 0;
    private Coroutine spawning;
    private Subscription<RoundBegun> roundBegunSubscription;
    private Subscription<RoundEnded> roundEndedSubscription;

    void Awake()
    {
        roundBegunSubscription = EventBus.Subscribe<RoundBegun>(_OnRoundBegun);
        roundEndedSubscription = EventBus.Subscribe<RoundEnded>(_OnRoundEnded);
    }

    public int GetAndIncrementId()
    {
        return nextId++;
    }

    private void _OnRoundBegun(RoundBegun e)
    {
        // RoundBegun can come from more than one source; only one spawning loop runs.
        if (spawning == null)
        {
            spawning = StartCoroutine(SpawnOrders());
        }
    }

    private void _OnRoundEnded(RoundEnded e)
    {
        StopCoroutine(spawning);
        spawning = null;
    }

    private IEnumerator SpawnOrders()
    {
        while (true)
        {
            List<OrderSpawner> freeSpawners = new List<OrderSpawner>();
            foreach (OrderSpawner spawner in orderSpawners)
            {
                if (!spawner.IsInUse())
                {
                    freeSpawners.Add(spawner);
                }
            }
            if (freeSpawners.Count > 0)
            {
                freeSpawners[Random.Range(0, freeSpawners.Count)].Spawn(GetAndIncrementId());
            }
            yield return new WaitForSeconds(spawnInterval);
        }
    }
}
