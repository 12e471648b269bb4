/*
 * Brings spawned players into a line along z and then drives the line away. The first
 * PlayerSpawned player rolls to driveUpSpot's z at driveUpSpeed. Once there it joins
 * objectsToMove, moving switches on and PlayerArrivedAtDrive is published. Each later player is
 * placed further along z, and CatchUp pulls it to a target z that follows the first player, after
 * which it also joins objectsToMove and publishes its own arrival. Update translates every listed
 * object along direction at speed. AllPlayersReady raises that speed to driveAwaySpeed and turns
 * off the camera's MaintainFollowDistance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveObjectOnceSpawned : MonoBehaviour
{
    public List<GameObject> objectsToMove;
    public float speed = 1f;
    public Vector3 direction;
    public bool playerMover;
    public GameObject mainCamera;
    [SerializeField] float driveUpSpeed = 15f;
    [SerializeField] float driveAwaySpeed = 20f;

    [SerializeField] Transform driveUpSpot;

    private Subscription<PlayerSpawned> player_spawn_sub;
    private Subscription<PlayerArrivedAtDrive> at_drive_sub;
    private Subscription<AllPlayersReady> all_ready;

    private Transform firstPlayerSpawn;

    private bool moving = false;
    private float secondPlayerSpawnOffset = 28f;
    private float initialCatchUpSpeed;
    private float targetCatchUpSpeed;
    private float accelerationDistance;
    private float catchUpSpeed;
    private float zOffset = 6f;
    private Coroutine moveRoutine;
    private bool firstPlayerDriving = false;

    private void Awake()
    {
        player_spawn_sub = EventBus.Subscribe<PlayerSpawned>(_OnPlayerSpawn);
        all_ready = EventBus.Subscribe<AllPlayersReady>(_OnAllPlayersReady);
        initialCatchUpSpeed = driveUpSpeed * 4;
        targetCatchUpSpeed = driveUpSpeed + 10;
     
    }

    private void _OnPlayerSpawn(PlayerSpawned e)
    {
        // The first spawn is recognised by firstPlayerSpawn still being null, and every later
        // spawn takes the catch-up path.
        if (firstPlayerSpawn == null)
        {
            firstPlayerSpawn = e.player.transform;
    
            StartCoroutine(DriveUp(e.player.transform));
       
        }
        else
        {
            accelerationDistance = secondPlayerSpawnOffset;
            // The field is overwritten with the sum, so each further spawn adds the first player's
            // current z on top of the last result: with the first player at z = 10, the second
            // spawn lands at 38 and a third at 48.
            secondPlayerSpawnOffset = secondPlayerSpawnOffset + firstPlayerSpawn.transform.position.z;
            e.player.transform.position = new Vector3(e.player.transform.position.x, e.player.transform.position.y, secondPlayerSpawnOffset);
           
            StartCoroutine(CatchUp(e.player.transform));
        }

       
       
    }

    private float GetDestination()
    {
        // Until the first player has arrived, catch-up aims 6 units past driveUpSpot; afterwards
        // it aims 6 units past the first player's live position, which Update keeps moving.
        if (firstPlayerDriving == false)
        {

            return driveUpSpot.position.z + zOffset;
        }
        return firstPlayerSpawn.position.z + zOffset;
    }
    private IEnumerator CatchUp(Transform playerTransform)
    {
        // Beyond 20 units the speed is three times driveUpSpeed; closer in it eases down toward
        // driveUpSpeed + 5.
        float accelerationDistance = 20f;
        float minSpeed = driveUpSpeed + 5;
        float maxSpeed = driveUpSpeed*3;

        float targetZ;

        while (true)
        {
            // The target is read again every frame because the first player may already be driving
            // away.
            targetZ = GetDestination();
            float difference = Mathf.Abs(playerTransform.position.z - targetZ);
            if (difference < 0.5f)
            {
                break;
                

            }

            float catchUpSpeed;
            if (difference > accelerationDistance)
            {
                catchUpSpeed = maxSpeed;
            }

            else
            {
                 
                // speedFactor maps the 0.5 stop threshold to 0 and 20 units to 1: with
                // driveUpSpeed 15 and a gap of 10, the factor is 9.5 / 19.5 ≈ 0.49, giving about
                // 20 + 0.49 × 25 ≈ 32 units per second.
                float speedFactor = ((difference - 0.5f) / (accelerationDistance - 0.5f));
                catchUpSpeed = Mathf.Lerp(minSpeed, maxSpeed, speedFactor);
            }
            

            playerTransform.position = Vector3.MoveTowards(
                playerTransform.position,
                new Vector3(playerTransform.position.x, playerTransform.position.y, targetZ),
                catchUpSpeed * Time.deltaTime);

            yield return null;
        }
        // Once the gap is under 0.5 units the loop ends, and the player snaps exactly to the
        // target before joining the moving group.
        playerTransform.position = new Vector3(playerTransform.position.x, playerTransform.position.y, targetZ);
        EventBus.Publish(new PlayerArrivedAtDrive(playerTransform.gameObject));
        objectsToMove.Add(playerTransform.gameObject);
    }
   

    private IEnumerator DriveUp(Transform playerTransform)
    {
    

        // A 0.01 tolerance ends the loop, and the position is then snapped to driveUpSpot's exact
        // z.
        while (Mathf.Abs(playerTransform.position.z - driveUpSpot.position.z) > 0.01f)
        {
            playerTransform.position = Vector3.MoveTowards(
                playerTransform.position,
                new Vector3(playerTransform.position.x, playerTransform.position.y, driveUpSpot.position.z),
                driveUpSpeed * Time.deltaTime);

            yield return null;
        }
        playerTransform.position = new Vector3(playerTransform.position.x, playerTransform.position.y, driveUpSpot.position.z);




        objectsToMove.Add(playerTransform.gameObject);
        // Setting moving makes Update start translating the group; firstPlayerDriving flips after
        // the publish, so from then on GetDestination uses the first player's position.
        moving = true;
        EventBus.Publish(new PlayerArrivedAtDrive(firstPlayerSpawn.gameObject));
        firstPlayerDriving = true;
       
        yield return null;
    }
    
  

    private void _OnAllPlayersReady(AllPlayersReady e)
    {
        speed = driveAwaySpeed;
        mainCamera.GetComponent<MaintainFollowDistance>().enabled = false;
        
    }


    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            foreach (var gameObject in objectsToMove)
            {
                // Entries destroyed elsewhere stay in the list, so null ones are skipped rather
                // than removed.
                if (gameObject != null)
                {
                    // Translate defaults to local space, so direction is applied relative to each
                    // object's own rotation.
                    gameObject.transform.Translate(direction.normalized * speed * Time.deltaTime);
                }
            }
        }
    }
}
