/*
 * Keeps a chain of follower objects placed behind or stacked on top of this object, updated every
 * frame. Start gathers the children of followersParent and their box colliders into two lists that
 * stay aligned by index. Update walks the followers in order, and each is placed relative to the
 * one before it. It stacks them by collider bounds, chases with a lerp when there is no
 * FollowWaypoints, or otherwise sets them in a straight line. The add, remove and clear methods
 * change both lists together so indexes keep matching.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Trail : MonoBehaviour
{
    [SerializeField] private GameObject followersParent;
    public float followDistance = 3f; // Desired distance between followers
    public float followSpeed = 5f; // Speed at which followers move towards the target position

    private List<GameObject> followers = new List<GameObject>(); // List of follower objects
    private List<BoxCollider> boxColliders = new List<BoxCollider>(); // List of follower box colliders
    private FollowWaypoints followWaypoints;
    public bool stackOnTop;
    [SerializeField] private float stackGap = 0.5f;
    private BoxCollider ownCollider;
    [SerializeField] private Vector3 followingOffset = Vector3.zero;

    void Start()
    {
        if (followersParent != null)
        {
            foreach (Transform follower in followersParent.transform)
            {
                followers.Add(follower.gameObject);
                boxColliders.Add(follower.GetComponentInChildren<BoxCollider>());
            }
        }
        followWaypoints = GetComponent<FollowWaypoints>();
        ownCollider = GetComponentInChildren<BoxCollider>();
    }

    void Update()
    {
        // Starts from this object's position plus the offset, and each branch then sets it to the
        // current follower's new position so the next follower targets the one before it.
        Vector3 pos = transform.position + followingOffset;
        BoxCollider attachedBoxCollider = ownCollider;
        int index = 0;
        foreach (GameObject follower in followers)
        {
            if (stackOnTop)
            {
                BoxCollider boxCollider = boxColliders[index];
                float topSize = attachedBoxCollider.bounds.max.y;
                float bottomSize = boxCollider.bounds.min.y;
                
                // The gap from the bottom of this follower's collider to the top of the collider
                // below it, for example 2 - 1.5 = 0.5.
                float height = topSize - bottomSize;
                
                // Raising y by the gap plus stackGap puts the collider bottom stackGap above the
                // top below; with the numbers above and a stackGap of 0.5, the follower rises by
                // 1.
                follower.transform.SetPositionAndRotation(new Vector3(pos.x, follower.transform.position.y  + height + stackGap, pos.z), transform.rotation);
                pos = follower.transform.position;
            }
            
            else if (!followWaypoints)
            {
                // Calculate the distance to the target
                float distance = Vector3.Distance(pos, follower.transform.position);
                
                // Calculate the desired position for the follower
                Vector3 desiredPosition = follower.transform.position;
                // Followers within followDistance stay still; otherwise the lerp factor
                // followSpeed * deltaTime, e.g. 5 * 0.02 = 0.1, closes 10% of the gap this frame.
                if (distance > followDistance)
                {
                    // Lerp the follower towards the desired position
                    desiredPosition = Vector3.Lerp(follower.transform.position, pos, followSpeed * Time.deltaTime);
                    follower.transform.position = desiredPosition;
                
                    // Make the follower face the movement direction
                    follower.transform.LookAt(pos);
                    // Keeps only the yaw so the follower stays upright.
                    follower.transform.rotation = Quaternion.Euler(0, follower.transform.eulerAngles.y, 0);
                }
                
                pos = desiredPosition;
            }
            else
            {
                
                // Calculate the normalized direction towards the target
                Vector3 targetDirection = (transform.position - followWaypoints.targetPosition).normalized;

                // Calculate the desired position for the follower, behind the one before it
                Vector3 desiredPosition = pos + targetDirection * followDistance;
            
                // Every follower uses the same direction, pointing from the waypoint target toward
                // this object, so the chain forms a straight line with spacing of followDistance.
                follower.transform.position = desiredPosition;
                follower.transform.LookAt(followWaypoints.targetPosition);
                follower.transform.rotation = Quaternion.Euler(0, follower.transform.eulerAngles.y, 0);
                
                pos = desiredPosition;
            }
            
            // The next follower stacks on this follower's collider.
            attachedBoxCollider = boxColliders[index];
            index++;
            
        }
    }

    public void RemoveFollower(GameObject follower)
    {
        int index = followers.IndexOf(follower);
        if (index == -1)
        {
            Debug.LogWarning("Could not remove follower from trail.");
            return;
        }
        // Move all following followers one down
        for (int i = followers.Count - 1; i >= index + 1; i--)
        {
            // Walks from the end so each follower copies a position that hasn't moved yet, and the
            // removed follower's spot goes to the one after it.
            followers[i].transform.position = followers[i - 1].transform.position;
        }
        // Both lists must shrink at the same index to stay aligned.
        followers.RemoveAt(index);
        boxColliders.RemoveAt(index);
    }

    public void AddFollower(GameObject follower)
    {
        followers.Add(follower);
        boxColliders.Add(follower.GetComponentInChildren<BoxCollider>());
        if (!stackOnTop)
        {
            // Places the new follower followDistance behind the previous follower, or behind this
            // object if the list was empty, along that one's forward direction.
            Transform lastTransform = followers.Count > 1 ? followers[followers.Count - 2].transform : transform;
            follower.transform.position = lastTransform.position - lastTransform.forward * followDistance;
            // Levels the follower to this object's height plus the offset.
            follower.transform.position = new Vector3(follower.transform.position.x, transform.position.y + followingOffset.y, follower.transform.position.z);
        }
    }

    public int GetFollowerIndex(GameObject follower)
    {
        return followers.IndexOf(follower);
    }
    
    public int FollowersCount()
    {
        return followers.Count;
    }
    
    public GameObject GetFollowerAtIndex(int index)
    {
        return followers[index];
    }

    public void ClearFollowers()
    {
        // Only stops tracking the objects and does not destroy them.
        followers.Clear();
        boxColliders.Clear();
    }
}
