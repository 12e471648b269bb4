/*
 * Runs the oil particle system on this object and leaves splatter wherever its particles land. The
 * system starts stopped. An AbilityChanged event plays it at 7 particles per second only for
 * ability index 7, in the ReadyUp scene, when the parent PlayerStateMachine has dropOil set, and
 * stops it in every other case. AllPlayersReady stops it and lowers the rate to 1. Each particle
 * collision instantiates a randomly chosen splatter prefab at the hit point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InstantiateOnParticleCol : MonoBehaviour
{
    [SerializeField] Quaternion instantiationRotation = Quaternion.Euler(new Vector3(90,0,0));
 
    [SerializeField] GameObject[] splatter;
    [SerializeField] private Vector3 localPositionOnBike;
    private Subscription<AbilityChanged> abilityChangeSubscription;
    private Subscription<AllPlayersReady> allPlayersReadySubscription;
    ParticleSystem oilSystem;

    private void Awake()
    {
        abilityChangeSubscription = EventBus.Subscribe<AbilityChanged>(_OnAbilityChange);
        allPlayersReadySubscription = EventBus.Subscribe<AllPlayersReady>(_AllPlayersReady);

        oilSystem = GetComponent<ParticleSystem>();
        oilSystem.Stop();
    }

    private void _AllPlayersReady(AllPlayersReady e)
    {
       
        oilSystem.Stop();
        var emission = oilSystem.emission;
        emission.rateOverTime = 1;
    }

    private void _OnAbilityChange(AbilityChanged e)
    {
        if (e.index == 7 && SceneManager.GetActiveScene().name == "ReadyUp" && GetComponentInParent<PlayerStateMachine>().dropOil == true)
        {
            
      
            oilSystem.Play();
            var emission = oilSystem.emission;
            emission.rateOverTime = 7;
            // Returning here skips the Stop call below, which handles every other case.
            return;
            

        }
        
      
        oilSystem.Stop();
    
    }
    void OnParticleCollision(GameObject other)
    {
        Debug.Log("col with " + other.name);
        int numCollisionEvents;
        List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        // GetCollisionEvents fills the list with this frame's hits on other and returns how many
        // it wrote, giving one splatter per event.
        numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);
        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 pos = collisionEvents[i].intersection;
            // The integer Range excludes its upper bound, so index runs from 0 to the last
            // splatter element.
            int index = UnityEngine.Random.Range(0, splatter.Length);
            Instantiate(splatter[index], pos, instantiationRotation);
        }
       

    }


  
}
