/*
 * When a TurnOnLights event arrives, the street light flickers on and off three times with random
 * pauses that lengthen each round, then stays on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToggleStreetLight : MonoBehaviour
{
    Light light;
    private Subscription<TurnOnLights> turn_on_lights_subscription;
    
    private void Start()
    {
        // Uses the first Light found on this object or its children.
        light = GetComponentInChildren<Light>();
        turn_on_lights_subscription = EventBus.Subscribe<TurnOnLights>(_OnTurnOnLights); 
    }

    /// <summary>
    /// There are six pauses, drawn from bands of 0.05–0.15, 0.15–0.25 and 0.25–0.35 seconds, two
    /// per band. The whole flicker therefore lasts between 0.9 and 1.5 seconds.
    /// </summary>
    IEnumerator TurnOnLights()
    {
        light.enabled = true;
        
        float flickerTimer = Random.Range(0.05f, 0.15f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = false;

        flickerTimer = Random.Range(0.05f, 0.15f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = true;
        
        flickerTimer = Random.Range(0.15f, 0.25f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = false;

        flickerTimer = Random.Range(0.15f, 0.25f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = true;
        
        flickerTimer = Random.Range(0.25f, 0.35f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = false;

        flickerTimer = Random.Range(0.25f, 0.35f);
        
        yield return new WaitForSeconds(flickerTimer);
        
        light.enabled = true;
    }

    private void _OnTurnOnLights(TurnOnLights a)
    { 
        // A repeated event starts a second, overlapping flicker, but each run ends with the light
        // enabled.
        StartCoroutine(TurnOnLights());
    }
}
