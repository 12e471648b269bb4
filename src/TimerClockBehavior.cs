/*
 * Rocks the object back and forth: a coroutine alternates right and left phases of 1.5 seconds
 * each, and Update slerps the rotation between two fixed tilts over each phase.
 */
using System.Collections;
using UnityEngine;

public class TimerClockBehavior : MonoBehaviour
{
    private Quaternion leftTilt = new Quaternion(-0.17365f, 0.98481f, 0, 0);
    private Quaternion rightTilt = new Quaternion(0.17365f, 0.98481f, 0, 0);
    private float elapsed;
    private bool tiltLeft = false;
    private bool tiltRight = false;

    void Start()
    {
        StartCoroutine(TimerTiltControl());
    }

    void Update()
    {
        if (tiltRight)
        {
            elapsed += Time.deltaTime;
            float progress = elapsed / 1.5f;
            transform.rotation = Quaternion.Slerp(leftTilt, rightTilt, progress);
        }
        else if (tiltLeft)
        {
            elapsed += Time.deltaTime;
            float progress = elapsed / 1.5f;
            transform.rotation = Quaternion.Slerp(rightTilt, leftTilt, progress);
        }
    }

    private IEnumerator TimerTiltControl()
    {
        while (true){
            tiltRight = true;
            yield return new WaitForSeconds(1.5f);
            tiltRight = false;
            // Resetting elapsed restarts the slerp for the next phase; Quaternion.Slerp clamps
            // progress at 1, so frames past 1.5 s hold the end tilt.
            elapsed = 0;
            tiltLeft = true;
            yield return new WaitForSeconds(1.5f);
            tiltLeft = false;
            elapsed = 0;
            yield return null;
        }
    }
}
