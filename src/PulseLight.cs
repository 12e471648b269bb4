using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pulses a Light's intensity from minIntensity up to maxIntensity and back, without end. Each half
/// takes duration/2 seconds, and the pulse starts only when onInstantiate is set at Start.
/// </summary>
public class PulseLight : MonoBehaviour
{
    private Light pulsingLight;
    [SerializeField] private float duration;
    [SerializeField] private float minIntensity;
    [SerializeField] private float maxIntensity;
    [SerializeField] private bool onInstantiate;

    private void Start()
    {
        pulsingLight = GetComponent<Light>();

        if (onInstantiate)
        {
            pulsingLight.intensity = minIntensity;
            StartCoroutine(BeginPulse());
        }
    }
    void Update()
    {
        
    }
    private IEnumerator BeginPulse()
    {
        while(true) 
        {
            float time = 0;
            // Each half runs at least one frame, so a duration of 0 still yields.
            do
            {
                time += Time.deltaTime;
                // Lerp clamps its fraction, so the frame that passes duration/2 lands exactly on
                // maxIntensity. With duration 2, each ramp lasts about one second.
                pulsingLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, time/(duration/2));
                yield return null;
            } while(time < duration/2);
            time = 0;
            do
            {
                time += Time.deltaTime;
                pulsingLight.intensity = Mathf.Lerp(maxIntensity, minIntensity, time/(duration/2));
                yield return null;
            } while(time < duration/2);
        }
    }
}
