/*
 * When a collider with an OrderCollector enters this trigger, moves that collider's GameObject to
 * the destination position and logs the move. Other colliders are only logged.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{

    [SerializeField] Transform destination;
    void OnTriggerEnter(Collider other)
    {
        Debug.Log("HIT TELEPORT");
        if (other.GetComponent<OrderCollector>())
        {
            Debug.Log(this.gameObject.name);
            TeleportObject(other.gameObject);
        }

    }
    void TeleportObject(GameObject obj)
    {
        Debug.Log("moved player here" + destination.position.ToString() + destination.name);
        obj.transform.position = destination.position;
    }
}
