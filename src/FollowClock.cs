/*
 * Each frame, this object copies the clock's local position, offset by (-5, +48, -98).
 */
using UnityEngine;

public class FollowClock : MonoBehaviour
{
    public GameObject clock;

    void Update()
    {
        gameObject.transform.localPosition = new Vector3(clock.transform.localPosition.x - 5, clock.transform.localPosition.y + 48, clock.transform.localPosition.z - 98);
    }
}
