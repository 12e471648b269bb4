/*
 * Plays game sound effects and music in reaction to EventBus events. Awake finds or creates a
 * persistent "AudioSource" object, takes its effects and music sources from AudioSourceManager,
 * assigns the music clip if nothing is playing, and subscribes one handler per event type; Start
 * then starts the music. Most handlers call PlayOneShot on the shared effects source with a fixed
 * clip and volume, and deliveries also start a coroutine for tip sounds. The mute state lives in
 * the main camera's AudioListener: the toggle event flips it, and Update copies it into
 * audioEnabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

///<summary>
///Controls all of the sounds in the game.
///</summary>

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait after a delivery before the first tip sound.
    /// </summary>
    [SerializeField]
    private float tipSoundDelay = 0.5f;

    /// <summary>
    /// Seconds between tip sounds; with 3 tips, a 0.5 delay and 0.2 spacing, sounds play at about
    /// 0.5, 0.7 and 0.9 s.
    /// </summary>
    [SerializeField]
    private float tipSoundFrequency = 0.2f;

    [SerializeField]
    private AudioClip orderDeliverySound;

    [SerializeField]
    private AudioClip goldenOrderDeliverySound;

    [SerializeField]
    private AudioClip orderSpawnedSound;

    [SerializeField]
    private AudioClip goldenOrderSpawnedSound;

    [SerializeField]
    private AudioClip dashBeginSound;

    [SerializeField]
    private AudioClip playerCollisionSound;

    [SerializeField]
    private AudioClip orderCollisionSound;

    [SerializeField]
    private AudioClip collisionSound;

    [SerializeField]
    private AudioClip trailCollisionSound;

    [SerializeField]
    private AudioClip playerReadySound;

    /// <summary>
    /// Gates playerReadySound; when false, ready events play nothing.
    /// </summary>
    [SerializeField]
    private bool playPlayerReadySound;

    [SerializeField]
    private AudioClip allPlayersReadySound;

    [SerializeField]
    private AudioClip tipSound;

    [SerializeField]
    private AudioClip spawnSound;
    
    /// <summary>
    /// Gates spawnSound; the PlayersAlreadyJoined handler sets it false, and this class never sets
    /// it back to true.
    /// </summary>
    [SerializeField]
    private bool playSpawnSound;

    [SerializeField]
    private AudioClip lightsOnSound;

    [SerializeField]
    private AudioClip music;

    /// <summary>
    /// Prefab instantiated once as the persistent "AudioSource" object; it must carry an
    /// AudioSourceManager.
    /// </summary>
    [SerializeField] GameObject audioSourcePrefab;

    private Subscription<OrderDelivered> order_delivered_subscription;
    private Subscription<OrderSpawned> order_spawned_subscription;
    private Subscription<DashBegin> dash_begin_subscription;
    private Subscription<ToggleAudioEvent> audio_toggle_subscription;
    private Subscription<PlayerCollision> player_collision_subscription;
    private Subscription<OrderCollision> order_collision_subscription;
    private Subscription<Collision> collision_subscription;
    private Subscription<SoundEvent> sound_subscription;
    private Subscription<TrailCollision> trail_collision_subscription;
    private Subscription<PlayerReady> player_ready_subscription;
    private Subscription<AllPlayersReady> all_players_ready_subscription;
    private Subscription<PlayerSpawned> player_spawned_subscription;
    private Subscription<TurnOnLights> lights_on_subscription;
    private Subscription<Stunned> stunned_subscription;
    private Subscription<PlayersAlreadyJoined> already_joined_subscription;

    private AudioSource musicSource;
    private AudioSource effectsSource;
    public bool audioEnabled = true;

    private AudioListener listener;

    private static AudioManager _instance;
    /// <summary>
    /// Resolves the instance lazily: the cached value, then any AudioManager in the scene, and only
    /// if none exists, a new GameObject with a fresh AudioManager.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();

                if (_instance == null)
                {
                    GameObject go = new GameObject("AudioManager");
                    _instance = go.AddComponent<AudioManager>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        // The lookup is by name, so the sources object is shared across scenes: DontDestroyOnLoad
        // keeps the first one, and later AudioManagers reuse it instead of spawning another.
        var existingAudioSources = GameObject.Find("AudioSource");
        if (existingAudioSources == null)
        {
            var sourcesObject = Instantiate(audioSourcePrefab, Camera.main.transform.position, Camera.main.transform.rotation);
            sourcesObject.name = "AudioSource";
            DontDestroyOnLoad(sourcesObject);
        }
        // Searched again so both branches end with the same reference, either the existing object
        // or the one just renamed.
        existingAudioSources = GameObject.Find("AudioSource");
        effectsSource = existingAudioSources.GetComponent<AudioSourceManager>().effectsSource;
        musicSource = existingAudioSources.GetComponent<AudioSourceManager>().musicSource;
        // The clip is assigned only when the source is idle, so music still playing from an
        // earlier scene keeps going without restarting.
        if (!musicSource.isPlaying) { musicSource.clip = music; }
        listener = Camera.main.GetComponent<AudioListener>();
         
        order_delivered_subscription =
            EventBus.Subscribe<OrderDelivered>(_OnDelivery);
        order_spawned_subscription =
            EventBus.Subscribe<OrderSpawned>(_OnOrderSpawn);
        dash_begin_subscription =
            EventBus.Subscribe<DashBegin>(_OnDashBegin);
        audio_toggle_subscription =
            EventBus.Subscribe<ToggleAudioEvent>(_OnToggleAudio);
        player_collision_subscription =
            EventBus.Subscribe<PlayerCollision>(_OnPlayerCollision);
        order_collision_subscription =
            EventBus.Subscribe<OrderCollision>(_OnOrderCollision);
        trail_collision_subscription =
            EventBus.Subscribe<TrailCollision>(_OnTrailCollision);
        player_ready_subscription =
            EventBus.Subscribe<PlayerReady>(_OnPlayerReady);
        all_players_ready_subscription =
            EventBus.Subscribe<AllPlayersReady>(_OnAllPlayersReady);
        sound_subscription =
            EventBus.Subscribe<SoundEvent>(_OnSoundEvent);
        player_spawned_subscription =
            EventBus.Subscribe<PlayerSpawned>(_OnSpawn);
        lights_on_subscription =
            EventBus.Subscribe<TurnOnLights>(_OnLightsOn);
        stunned_subscription =
            EventBus.Subscribe<Stunned>(_OnStun);
        already_joined_subscription =
            EventBus.Subscribe<PlayersAlreadyJoined>(_OnPlayersAlreadyJoined);
    }

    private void Start()
    {
        // Starts the music only if it is not already playing, so a scene load does not restart it.
        if (musicSource && !musicSource.isPlaying)
        {
            Debug.Log("starting new music");
            musicSource.Play();
        }
    }

    void Update()
    {
        // Polled every frame because _OnToggleAudio can flip the listener; this relies on the main
        // camera's AudioListener found in Awake.
        audioEnabled = listener.enabled;
    }

    /// <summary>
    /// Waits tipSoundDelay, then plays tipSound numTips times with tipSoundFrequency between them;
    /// a zero or negative numTips plays nothing.
    /// </summary>
    private IEnumerator PlayTipSoundEffects(int numTips)
    {
        yield return new WaitForSeconds(tipSoundDelay);
        for (int i = 0; i < numTips; i++)
        {
            effectsSource.PlayOneShot(tipSound);
            yield return new WaitForSeconds(tipSoundFrequency);
        }
    }

    /// <summary>
    /// Special orders use the golden clip at volume 0.3 and others the normal clip at 0.5; tip
    /// sounds then follow, one per additionalOrders.
    /// </summary>
    private void _OnDelivery(OrderDelivered e)
    {
        if (e.order.GetComponent<Order>().isSpecial)
        {
            effectsSource.PlayOneShot(goldenOrderDeliverySound, .3f);
        }
        else
        {
            effectsSource.PlayOneShot(orderDeliverySound, .5f);
        }

        StartCoroutine(PlayTipSoundEffects(e.additionalOrders));
    }

    private void _OnOrderSpawn(OrderSpawned e)
    {
        if (e.order.GetComponent<Order>().isSpecial)
        {
            effectsSource.PlayOneShot(goldenOrderSpawnedSound);
        }
        else
        {
            effectsSource.PlayOneShot(orderSpawnedSound, .3f);
        }
    }

    private void _OnDashBegin(DashBegin e)
    {
        effectsSource.PlayOneShot(dashBeginSound, .5f);
    }

    private void _OnPlayerCollision(PlayerCollision e)
    {
        effectsSource.PlayOneShot(playerCollisionSound, .6f);
    }

    private void _OnOrderCollision(OrderCollision e)
    {
        // Collisions raised by an order steal play no sound here.
        if (!e.fromOrderSteal)
        {
            effectsSource.PlayOneShot(orderCollisionSound, .7f);
        }
    }

    private void _OnStun(Stunned e)
    {
        effectsSource.PlayOneShot(collisionSound);
    }

    private void _OnTrailCollision(TrailCollision e)
    {
        effectsSource.PlayOneShot(trailCollisionSound);
    }

    private void _OnPlayerReady(PlayerReady e)
    {
        if (playPlayerReadySound && e.ready)
        {
            effectsSource.PlayOneShot(playerReadySound);
        }
    }

    private void _OnAllPlayersReady(AllPlayersReady a)
    {
        effectsSource.PlayOneShot(allPlayersReadySound);
    }

    private void _OnToggleAudio(ToggleAudioEvent e)
    {
        // Disabling the AudioListener silences everything the camera hears, music included, not
        // only effects.
        listener.enabled = !listener.enabled;
    }

    private void _OnSoundEvent(SoundEvent e)
    {
        effectsSource.PlayOneShot(e.clip, e.volume);
    }

    private void _OnSpawn(PlayerSpawned e)
    {
        if (playSpawnSound)
        {
            effectsSource.PlayOneShot(spawnSound);
        }
    }

    private void _OnLightsOn(TurnOnLights e)
    {
        effectsSource.PlayOneShot(lightsOnSound);
    }

    /// <summary>
    /// After this event, spawn sounds stay off for this instance.
    /// </summary>
    private void _OnPlayersAlreadyJoined(PlayersAlreadyJoined e)
    {
        playSpawnSound = false;
    }
    
    public void Test(UnityEngine.EventSystems.BaseEventData a)
    {
        Debug.Log("selected");
    }
}
