using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Eases a light's intensity from min to max and back, forever, with one full cycle lasting
/// duration.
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

        // Pulsing only starts when the flag is set; otherwise the light keeps its intensity.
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
            // A duration of 0 skips both halves and never yields, so the loop spins forever in one
            // frame.
            while(time < duration/2)
            {
                time += Time.deltaTime;
                pulsingLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, time/(duration/2));
                yield return null;
            }
            time = 0;
            while(time < duration/2)
            {
                time += Time.deltaTime;
                pulsingLight.intensity = Mathf.Lerp(maxIntensity, minIntensity, time/(duration/2));
                yield return null;
            }
        }
    }
}
