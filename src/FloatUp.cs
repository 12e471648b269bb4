using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a popup rise at floatSpeed for floatDuration, then destroys it.
/// </summary>
public class FloatUp : MonoBehaviour
{
    [SerializeField] private float floatSpeed = 2f;
    [SerializeField] private float floatDuration = 1f;

    public void Float()
    {
        StartCoroutine(Rise());
    }

    private IEnumerator Rise()
    {
        float elapsed = 0f;
        while (elapsed < floatDuration)
        {
            transform.position += Vector3.up * floatSpeed * Time.deltaTime;
            elapsed += Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }
}
