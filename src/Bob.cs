/*
 * Moves its object up and down on a sine wave around a stored height while bob is true; StartBob
 * records the current height as the centre, and StopBob snaps back to it.
 */
using UnityEngine;

public class Bob : MonoBehaviour
{
    public float bobbingSpeed = 5f;
    public float bobbingAmount = 10f;
    public bool bob;
    private float originalY;

    // Start is called before the first frame update
    void Start()
    {
        originalY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (!bob) { return; }
        // The offset ranges from -bobbingAmount to +bobbingAmount; with the defaults, the object
        // swings 10 units either side about 0.8 times per second.
        float newY = originalY + Mathf.Sin(Time.time * bobbingSpeed) * bobbingAmount;
        transform.position = new Vector3(
            transform.position.x,
            newY,
            transform.position.z);
    }

    public void StartBob()
    {
        originalY = transform.position.y;
        bob = true;
    }

    public void StopBob()
    {
        bob = false;
        transform.position = new Vector3(
            transform.position.x,
            originalY,
            transform.position.z);
    }
}
