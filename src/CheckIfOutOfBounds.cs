using UnityEngine;

/// <summary>
/// Respawns a rider that falls below the level's floor: its orders are dropped and it is put back
/// at its spawn point.
/// </summary>
public class CheckIfOutOfBounds : MonoBehaviour
{
    public bool ignoreOutOfBounds = false;
    [SerializeField] private float floorHeight = -10f;

    void Update()
    {
        if (!ignoreOutOfBounds && transform.position.y < floorHeight)
        {
            EventBus.Publish(new Respawn(gameObject));
            FindObjectOfType<PlayerManager>().PutPlayerAtSpawn(gameObject);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
