/*
 * Sets up each player object as it joins, keeping that player's saved choices in a static list
 * keyed by player index. The scooter, hat, customization panel, barrier and order visuals are
 * tinted from the matching slot in the players array, trails are set up, the player is moved to
 * its spawn point and PlayerSpawned is published. Hat, skin, trail and ability change events write
 * back into the saved list. When a new-scene transition begins while the active scene is a level,
 * tutorial or ReadyUp, every saved player is rejoined on its recorded device, so the same setup
 * runs again with the saved choices.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{
    private PlayerInputManager playerInputManager;
    private Subscription<SceneTransitionEvent> sceneTransitionSubscription;
    private Subscription<HatChanged> hatChangedSubscription;
    private Subscription<SkinChanged> skinChangedSubscription;
    private Subscription<TrailChanged> trailChangedSubscription;
    private Subscription<AbilityChanged> abilityChangedSubscription;
    /// <summary>
    /// Only set in the ReadyUp scene, where trail setup waits for the player to reach the drive
    /// instead of happening on join.
    /// </summary>
    private Subscription<PlayerArrivedAtDrive> atDriveSub;

    [SerializeField]
    private GameObject hatPrefab;

    [System.Serializable]
    private struct PlayerMaterials
    {
        public Material barrier;
        public Material trailMaterial;

        public Material outline;

        public Material fadedGlow;

        public GameObject deliveryEffect;

        public Color color;

        public Transform spawnPoint;

        public Color trailColor;

        [HideInInspector]
        public Color skinColor;
        public GameObject trailContainer;

        [HideInInspector]
        public TrailManager trailManager;

    }

    [SerializeField]
    private PlayerMaterials[] players;

    /// <summary>
    /// NOTE: THIS FIELD SHOULD ONLY BE USED FOR DEVELOPMENT WHEN LAUNCHING LEVELS DIRECTLY
    /// </summary>

    [SerializeField]
    private bool allowOutOfBounds;

    /// <summary>
    /// Per-player choices that must survive a scene change; deviceId lets RespawnPlayers rejoin the
    /// player on the same input device.
    /// </summary>
    class PlayerState
    {
        public int deviceId;
        public int hatIndex;
        public int skinIndex;
        public int abilityIndex;
        public int trailIndex;
    }

    /// <summary>
    /// Static, so it outlives any one PlayerManager and still holds the joined players when the
    /// next scene's manager respawns them.
    /// </summary>
    private static List<PlayerState> joinedPlayers = new List<PlayerState>();

    [SerializeField]
    private Vector3 localPositionOffset;
    void Awake()
    {
        sceneTransitionSubscription = EventBus.Subscribe<SceneTransitionEvent>(_OnSceneTransition);
        hatChangedSubscription = EventBus.Subscribe<HatChanged>(_OnHatChanged);
        skinChangedSubscription = EventBus.Subscribe<SkinChanged>(_OnSkinChanged);
        trailChangedSubscription = EventBus.Subscribe<TrailChanged>(_OnTrailChanged);
        abilityChangedSubscription = EventBus.Subscribe<AbilityChanged>(_OnAbilityChanged);
        if (SceneManager.GetActiveScene().name == "ReadyUp")
        {
            atDriveSub = EventBus.Subscribe<PlayerArrivedAtDrive>(_OnAtDrive);
        }
        // Cached for the join limit checks and for rejoining; OnPlayerJoined skips the join limit
        // step if it is null.
        playerInputManager = PlayerInputManager.instance;


        Debug.Log(joinedPlayers.Count.ToString() + " players joined");

    }

    void OnPlayerJoined(PlayerInput playerInput)
    {
        int playerIndex = playerInput.playerIndex;

        // A new entry is added only when the list has no slot for this index yet; with one saved
        // player, index 1 gives 1 < 2 and adds, while a rejoined index 0 finds its old entry.
        if (joinedPlayers.Count < playerIndex + 1)
        {
            if (playerInput.devices.Count == 0)
            {
                // A player with no paired device falls back to the current gamepad, else the
                // keyboard.
                var device = Gamepad.current ?? (InputDevice)Keyboard.current;
                if (device != null)
                {
                    playerInput.SwitchCurrentControlScheme(new InputDevice[] { device });
                }
                else
                {
                    Debug.LogError("No valid control device found");
                }
            }
            // skinIndex is left at its default of 0.
            joinedPlayers.Add(new PlayerState
            {
                deviceId = playerInput.devices[0].deviceId,
                hatIndex = 0,
                abilityIndex = 0,
                trailIndex = 0
            });
        }
        // Reached by both fresh joins and rejoins, so rejoined players get their saved hat,
        // ability and trail indices.
        PlayerState joinedPlayer = joinedPlayers[playerIndex];

        var player = playerInput.gameObject;
        var scooter = playerInput.transform.Find("Scooter").gameObject;

        Renderer renderer = scooter.GetComponent<Renderer>();

        // The scooter's materials are found by name prefix, so the player color applies only to a
        // material whose name starts with "Bike".
        var bikeMaterial = renderer.materials.FirstOrDefault(mat => mat.name.StartsWith("Bike"));
        if (bikeMaterial != null)
        {
            bikeMaterial.color = players[playerIndex].color;
        }
        else
        {
            Debug.LogWarning("Material 'ScooterPalette' not found on the Renderer!");
        }

        player.transform.Find("CustomizationCanvas/Customization/Selectors/Panel")
            .GetComponent<UnityEngine.UI.Image>().color = players[playerIndex].trailColor;

        GameObject hat = Instantiate(hatPrefab, scooter.transform);

        player.GetComponent<HatManager>().InitializeHatsContainer(hat, joinedPlayer.hatIndex, players[playerIndex].color);

        var skinMaterial = renderer.materials.FirstOrDefault(mat => mat.name.StartsWith("Skin"));
        player.GetComponent<SkinManager>().InitializeSkin(skinMaterial);

        // In ReadyUp this step is skipped and _OnAtDrive does it later.
        if (SceneManager.GetActiveScene().name != "ReadyUp")
        {
            GameObject trailManager = player.transform.Find("TrailManager").gameObject;
            // Writing through players[playerIndex] changes the array element itself; a local copy
            // of the struct would lose the TrailManager reference.
            players[playerIndex].trailManager = trailManager.GetComponent<TrailManager>();
            trailManager.transform.parent = player.transform;
            players[playerIndex].trailManager.InitializeTrailsContainer(
                players[playerIndex].trailContainer,
                player.GetComponent<PlayerStateMachine>(),
                localPositionOffset,
                players[playerIndex].trailColor,
                players[playerIndex].trailMaterial,
                joinedPlayer.trailIndex
            );
        }

        player.GetComponent<AbilityManager>().InitializeAbilityContainer(joinedPlayer.abilityIndex);

        playerInput.transform.Find("DashBarrier").gameObject.GetComponent<LineRenderer>().material = players[playerIndex].barrier;

        OrderCollector orderCol = player.GetComponent<OrderCollector>();
        orderCol.color = players[playerIndex].color;
        orderCol.orderIndicator = players[playerIndex].outline;
        orderCol.fadedOrderIndicator = players[playerIndex].fadedGlow;
        orderCol.deliveryEffect = players[playerIndex].deliveryEffect;
        if (allowOutOfBounds)
        {
            player.GetComponent<CheckIfOutOfBounds>().ignoreOutOfBounds = true;
        }

        // Runs after all setup, so the player is placed only once fully configured.
        PutPlayerAtSpawn(player);

        if (playerInputManager != null)
        {
            // With maxPlayerCount 2, the second join brings the count to 2 and joining is turned
            // off; a lower count turns it back on.
            if (joinedPlayers.Count >= playerInputManager.maxPlayerCount && playerInputManager.joiningEnabled)
            {
                playerInputManager.DisableJoining();
            }
            else if (joinedPlayers.Count < playerInputManager.maxPlayerCount && !playerInputManager.joiningEnabled)
            {
                playerInputManager.EnableJoining();
            }
        }
        // Published last, so listeners see a fully set-up and placed player.
        EventBus.Publish(new PlayerSpawned(player));
    }
    /// <summary>
    /// makes player indicated spawn at their spawn point
    /// </summary>
    /// <param name="player"></param>
    public void PutPlayerAtSpawn(GameObject player)
    {
        int playerIndex = player.GetComponent<PlayerInput>().playerIndex;
        // Without a spawn slot for this index, the player stays where it was and only a warning is
        // logged.
        if (playerIndex < players.Length && players[playerIndex].spawnPoint != null)
        {
            player.transform.SetPositionAndRotation(players[playerIndex].spawnPoint.position, players[playerIndex].spawnPoint.rotation);
        }
        else
        {
            Debug.LogWarning("Spawn point index out of range or spawnPoints array not set.");
        }
    }
    private void _OnSceneTransition(SceneTransitionEvent e)
    {
        string currentScene = SceneManager.GetActiveScene().name;
        // The active scene name is read when the event arrives; "Level" and "Tutorial" match any
        // name containing them.
        bool isLevelOrRelatedScene = currentScene.Contains("Level") || currentScene == "ReadyUp" || currentScene.Contains("Tutorial");

        if (e.isNewScene && e.transitionBeginning && isLevelOrRelatedScene)
        {
            RespawnPlayers();
        }
    }


    /// <summary>
    /// remakes all the gameobjects of joined players
    /// </summary>
    private void RespawnPlayers()
    {
        if (joinedPlayers.Count > 0)
        {
            // Published before any rejoin, so listeners know the joins that follow are returning
            // players.
            EventBus.Publish(new PlayersAlreadyJoined());
        }

        foreach (PlayerState playerState in joinedPlayers)
        {
            var device = InputSystem.GetDeviceById(playerState.deviceId);
            // The -1 values let PlayerInputManager choose the player index and split-screen slot;
            // each join runs OnPlayerJoined, which finds the saved entry for that index.
            playerInputManager.JoinPlayer(-1, -1, null, device);
        }
    }

    private void _OnHatChanged(HatChanged e)
    {
        int playerIndex = e.player.GetComponent<PlayerInput>().playerIndex;
        // Each change handler expects an entry for the player's index to already exist in
        // joinedPlayers.
        joinedPlayers[playerIndex].hatIndex = e.index;
    }

    private void _OnSkinChanged(SkinChanged e)
    {
        int playerIndex = e.player.GetComponent<PlayerInput>().playerIndex;
        joinedPlayers[playerIndex].skinIndex = e.index;
    }
    private void _OnTrailChanged(TrailChanged e)
    {
        int playerIndex = e.player.GetComponent<PlayerInput>().playerIndex;
        joinedPlayers[playerIndex].trailIndex = e.index;
    }

    private void _OnAbilityChanged(AbilityChanged e)
    {
        int playerIndex = e.player.GetComponent<PlayerInput>().playerIndex;
        joinedPlayers[playerIndex].abilityIndex = e.index;
    }
    /// <summary>
    /// Repeats the trail setup that OnPlayerJoined skips in ReadyUp, using the player's saved trail
    /// index.
    /// </summary>
    private void _OnAtDrive(PlayerArrivedAtDrive e)
    {
        PlayerInput playerInput = e.player.GetComponent<PlayerInput>();
        PlayerState joinedPlayer = joinedPlayers[playerInput.playerIndex];
        GameObject trailManager = playerInput.transform.Find("TrailManager").gameObject;
        players[playerInput.playerIndex].trailManager = trailManager.GetComponent<TrailManager>();
        trailManager.transform.parent = playerInput.transform;
        players[playerInput.playerIndex].trailManager.InitializeTrailsContainer(
            players[playerInput.playerIndex].trailContainer,
            playerInput.GetComponent<PlayerStateMachine>(),
            localPositionOffset,
            players[playerInput.playerIndex].trailColor,
            players[playerInput.playerIndex].trailMaterial,
            joinedPlayer.trailIndex
        );
    }
}
