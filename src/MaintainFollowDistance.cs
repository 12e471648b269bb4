using UnityEngine;

/// <summary>
/// Keeps this object, the camera, at the offset it started with from its target.
/// </summary>
public class MaintainFollowDistance : MonoBehaviour
{
    [SerializeField] private Transform target;
    private Vector3 offset;

    void Start()
    {
        offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        transform.position = target.position + offset;
    }
}
