/*
 * Destroys its own GameObject destroyDelay seconds after a collision or trigger contact with any
 * object that has an OrderCollector.
 */
using System.Collections;
using UnityEngine;

public class DestroyOnContactWithPlayer : MonoBehaviour
{
    [SerializeField]
    private float destroyDelay = 0.25f;

    private void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (collision.gameObject.GetComponent<OrderCollector>() != null)
        {
            // Each contact starts another coroutine; the first to finish destroys the object.
            StartCoroutine(Kill());
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<OrderCollector>() != null)
        {
            StartCoroutine(Kill());
        }
    }

    private IEnumerator Kill()
    {
        yield return new WaitForSeconds(destroyDelay);
        Destroy(this.gameObject);
    }
}
