using UnityEngine;

/// <summary>
/// Moves its object from waypoint to waypoint at a set speed, facing the one it heads for, and
/// loops.
/// </summary>
public class FollowWaypoints : MonoBehaviour
{
    [SerializeField] private Transform[] waypoints;
    [SerializeField] private float speed = 5f;
    private int currentWaypoint = 0;

    public Vector3 targetPosition => waypoints[currentWaypoint].position;

    void Update()
    {
        transform.LookAt(targetPosition);
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);
        if (transform.position == targetPosition)
        {
            currentWaypoint = (currentWaypoint + 1) % waypoints.Length;
        }
    }
}
