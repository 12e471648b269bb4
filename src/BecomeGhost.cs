using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BecomeGhost : MonoBehaviour
{

    [SerializeField] Material ghostMaterial;

    [SerializeField] float floatSpeed;

    [SerializeField] float targetY;


    /// Below will add sine wave motion to ghost floating above car

    [SerializeField] float amplitude;

    [SerializeField] float frequency;

    MeshRenderer mesh;

    BoxCollider col;


    // Used to disable ghost characters from following waypoints
    FollowWaypoints followScript;


    void Start()
    {
        mesh = GetComponentInChildren<MeshRenderer>();
        col = GetComponent<BoxCollider>();
        followScript = GetComponent<FollowWaypoints>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            Ghostify();
        }
    }

    private void OnCollisionEnter(UnityEngine.Collision collision)
    {
        // Checking mesh skips the ghost change until Start has found a renderer; a second hit can
        // still start another float.
        if (collision.gameObject.CompareTag("Player") && mesh)
        {
            Ghostify();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && mesh)
        {
            Ghostify();
        }
    }

    /// <summary>
    /// Collider and waypoint follower are optional; the mesh is not, and a missing renderer throws
    /// here.
    /// </summary>
    public void Ghostify()
    {

        if (col != null)
        {
            col.enabled = false;
        }

        if (followScript != null)
        {
            followScript.enabled = false;
        }

        mesh.material = ghostMaterial;
        mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        StartCoroutine(SpookyFloat());
    }

    IEnumerator SpookyFloat()
    {
        // Ends once y is within 0.01 of targetY or past it.
        while (targetY - transform.position.y > 0.01f)
        {
            // Rise slowly
            float yCurr = transform.position.y + floatSpeed * Time.deltaTime;

            // Add the sine wave motion
            float xOffset = transform.position.x + amplitude * Mathf.Sin(Time.time * frequency);

            transform.position = new Vector3(xOffset, yCurr, transform.position.z);

            // Wait to move again
            yield return null;
        }

        // Destroy object when its floated above car
        Destroy(this.gameObject);

        yield return null;
    }
}
