// The engine's part of the example: builds each scene's objects in code as the scene files would
// hold them. Art is blank placeholders: named materials and clips. No game rule lives here.
using System;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Everything here is static, so Setup must run before any scene loads: the registered scene
/// builders read the prefabs and materials it fills. The settings fields are read while a scene is
/// being built, so a change takes effect at the next scene load.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The array order sets the build index of each scene: Main Menu 0, Tutorial 1, LevelSelect 2,
    /// ReadyUp 3, Level1 4, Level2 5, TimesUp 6. Each path ends in the name used with
    /// RegisterScene.
    /// </summary>
    public static readonly string[] Build =
    {
        "Assets/Scenes/Main Menu.unity", "Assets/Scenes/Tutorial.unity", "Assets/Scenes/LevelSelect.unity",
        "Assets/Scenes/ReadyUp.unity", "Assets/Scenes/Level1.unity", "Assets/Scenes/Level2.unity", "Assets/Scenes/TimesUp.unity"
    };

    // Scene settings a test or the example may change before loading a scene.
    public static float SecondsAllotted = 60f;
    public static float GoldenProbability = 0.2f;
    /// <summary>
    /// When true, Level adds a Testing object that carries one customization option per rider.
    /// </summary>
    public static bool PlaytestSetup = true;

    /// <summary>
    /// Setup creates these again on each call. They are null until Setup has run.
    /// </summary>
    public static Material BikeMaterial, SkinMaterial, ParcelMaterial, GoldenMaterial, GhostMaterial, BuildingMaterial;
    /// <summary>
    /// Each array is indexed by player, 0 for blue and 1 for pink, the same as PlayerColor. Players
    /// gives rider i element i of each array.
    /// </summary>
    public static Material[] Outline, FadedGlow, Barrier, TrailMaterial;
    /// <summary>
    /// Index 0 is the blue rider and index 1 the pink one. The same colours tint the outline
    /// materials and each rider's player and trail colour.
    /// </summary>
    public static readonly Color[] PlayerColor = { new Color(0f, 1f, 0.98f), new Color(1f, 0.5f, 0.88f) };
    /// <summary>
    /// RiderPrefab becomes the PlayerInputManager's playerPrefab. OrderPrefab is shared by the
    /// restaurant spawners and the cars.
    /// </summary>
    public static GameObject RiderPrefab, OrderPrefab, HatsPrefab, TrailContainerPrefab, AudioSourcePrefab;

    // Clears the stand-in and makes the assets, resources and scenes again.
    public static void Setup()
    {
        Host.Reset();
        // Build scenes are registered before any scene builder, so build indices exist by the time
        // a scene is loaded.
        Host.SetBuildScenes(Build);
        BikeMaterial = new Material("Bike");
        SkinMaterial = new Material("Skin");
        ParcelMaterial = new Material("Parcel");
        GoldenMaterial = new Material("Golden") { color = new Color(1f, 0.85f, 0f) };
        GhostMaterial = new Material("Ghost");
        BuildingMaterial = new Material("Opaque palette");
        Outline = new[] { new Material("Outline Blue") { color = PlayerColor[0] }, new Material("Outline Pink") { color = PlayerColor[1] } };
        FadedGlow = new[] { new Material("Faded Blue"), new Material("Faded Pink") };
        Barrier = new[] { new Material("Barrier Blue"), new Material("Barrier Pink") };
        TrailMaterial = new[] { new Material("Trail Blue"), new Material("Trail Pink") };
        // The "Opaque palette" resource is the same Material object as BuildingMaterial, which the
        // delivery point outlines use.
        Host.AddResource("Opaque palette", BuildingMaterial);
        Host.AddResource("Transparent palette", new Material("Transparent palette"));

        AudioSourcePrefab = Host.Prefab("AudioSource");
        // Both sources sit on one prefab. They are passed by reference, so the first becomes the
        // music source and the second the effects source, whatever order GetComponent would find
        // them in.
        AudioSource music = AudioSourcePrefab.AddComponent<AudioSource>();
        AudioSource effects = AudioSourcePrefab.AddComponent<AudioSource>();
        Add<AudioSourceManager>(AudioSourcePrefab, ("musicSource", music), ("effectsSource", effects));

        HatsPrefab = Host.Prefab("Hats");
        // The child order gives Cap index 0, Helmet 1 and Crown 2. HatManager.SetHat activates
        // only the child whose index matches, so a hat index of 1 shows Helmet.
        foreach (string hat in new[] { "Cap", "Helmet", "Crown" }) Host.Child(HatsPrefab, hat).AddComponent<MeshRenderer>().material = new Material(hat);

        TrailContainerPrefab = Host.Prefab("Trails");
        // Children are created in order, so Streak, Sparks and Bubbles sit at indices 0, 1 and 2.
        foreach (string trail in new[] { "Streak", "Sparks", "Bubbles" }) Host.Child(TrailContainerPrefab, trail).AddComponent<TrailRenderer>();

        // MakeOrder reads GoldenMaterial and ParcelMaterial, so the materials above must exist
        // first.
        OrderPrefab = MakeOrder();
        RiderPrefab = MakeRider();

        // The name passed to Host.LoadScene selects one of these builders.
        Host.RegisterScene("Main Menu", MainMenu);
        // The tutorial has the common objects and riders with out-of-bounds disabled, but no
        // spawner, timer or delivery points.
        Host.RegisterScene("Tutorial", () => { Common(); Players(false); });
        Host.RegisterScene("LevelSelect", LevelSelect);
        Host.RegisterScene("ReadyUp", ReadyUp);
        // Level1 and Level2 share one builder, so both levels get the same layout.
        Host.RegisterScene("Level1", Level);
        Host.RegisterScene("Level2", Level);
        Host.RegisterScene("TimesUp", TimesUp);
    }

    // ---- helpers ----

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // An existing component is reused, so Add can set fields on a component that was added
        // earlier without adding a second copy. With no field pairs it just returns the component,
        // as Add<AbilityManager>(rider) does.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Fields are set by name in the order given. A later pair for the same field overwrites an
        // earlier one.
        foreach (var (field, value) in fields) Host.Set(component, field, value);
        return component;
    }

    public static GameObject Obj(string name, Vector3 position, GameObject parent = null)
    {
        // The position is assigned after parenting and sets the world position, so children such
        // as Spawner are placed in world coordinates.
        GameObject go = parent == null ? new GameObject(name) : Host.Child(parent, name);
        go.transform.position = position;
        return go;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        // Pass trigger as true for zones that detect entry without blocking, as the delivery
        // points and the portal do.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The text sits on a new child named by the argument, not on the parent.
    /// </summary>
    public static TextMeshProUGUI Text(GameObject parent, string name) => Host.Child(parent, name).AddComponent<TextMeshProUGUI>();

    public static Button Button(GameObject parent, string name, Action onClick)
    {
        Button button = Host.Child(parent, name).AddComponent<Button>();
        // Every button gets a "Label" text child.
        Text(button.gameObject, "Label");
        // With a null onClick no listener is added, so callers can attach their own, as the Quit
        // button does.
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    // Fills a private [Serializable] type of the game, as the scene file would.
    private static object Data(Type owner, string typeName, params (string field, object value)[] fields)
    {
        // The nested type is looked up by name among non-public members. Passing true allows a
        // non-public constructor. A misspelt name gives a null type, and CreateInstance throws on
        // it.
        object data = Activator.CreateInstance(owner.GetNestedType(typeName, BindingFlags.NonPublic), true);
        foreach (var (field, value) in fields) Host.Set(data, field, value);
        return data;
    }

    private static Array Array(Type owner, string typeName, params object[] items)
    {
        // The array is typed as the nested type so it can be assigned to a field of that array
        // type; an object[] would not match. Two PlayerMaterials items give a PlayerMaterials[2].
        var array = System.Array.CreateInstance(owner.GetNestedType(typeName, BindingFlags.NonPublic), items.Length);
        for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
        return array;
    }

    private static GameObject Particles(string name)
    {
        // Each call makes a new prefab, so each rider in Players gets its own DeliveryConfetti.
        GameObject prefab = Host.Prefab(name);
        prefab.AddComponent<ParticleSystem>();
        return prefab;
    }

    private static GameObject Popup(string name, bool icons)
    {
        GameObject prefab = Host.Prefab(name);
        prefab.AddComponent<TextMeshPro>();
        prefab.AddComponent<FloatUp>();
        // Only the money popup gets the StolenIcon and GoldenIcon children; the tip and fine
        // popups have none.
        if (icons)
        {
            Host.Child(prefab, "StolenIcon");
            Host.Child(prefab, "GoldenIcon");
        }
        return prefab;
    }

    // ---- prefabs ----

    private static GameObject MakeOrder()
    {
        // Orders get a physics body and a 0.5-unit box. The golden probability is left for Level
        // to set.
        GameObject order = Host.Prefab("Order");
        order.AddComponent<Rigidbody>();
        Box(order, new Vector3(0.5f, 0.5f, 0.5f));
        order.AddComponent<Order>();
        order.AddComponent<RatingData>();
        order.AddComponent<ToggleLight>();
        GameObject light = Host.Prefab("BonusLight");
        light.AddComponent<Light>();
        Add<RandomSpecialness>(order, ("material", GoldenMaterial),
            ("specialParticles", Particles("GoldenSparkles")), ("bonusLight", light), ("lightOffset", new Vector3(0, 1, 0)));
        Host.Child(order, "Mesh").AddComponent<MeshRenderer>().material = ParcelMaterial;
        return order;
    }

    private static GameObject MakeRider()
    {
        GameObject rider = Host.Prefab("Player");
        // Tagged Player so other code can recognise riders by tag.
        rider.tag = "Player";
        // The action map's "Steer" name is what Riders.Steer looks up, and "Dash" is the second
        // action.
        rider.AddComponent<PlayerInput>().actions = new InputActionMap("Player", "Steer", "Dash");
        Rigidbody rb = rider.AddComponent<Rigidbody>();
        rb.useGravity = false;
        // The rider keeps its spawn height and cannot tip over from collisions.
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        // The 1x2x2 box is centred 0.5 up, so it spans from 0.5 below to 1.5 above the rider's
        // origin.
        Box(rider, new Vector3(1f, 2f, 2f)).center = new Vector3(0, 0.5f, 0);
        Add<PlayerStateMachine>(rider, ("maxSpeed", 10f), ("acceleration", 5f), ("steerStrength", 1f), ("brakingFactor", 1f));
        rider.AddComponent<OrderCollector>();
        rider.AddComponent<Trail>();
        rider.AddComponent<SnakingOrders>();
        rider.AddComponent<PlayerCollisionHandler>();
        rider.AddComponent<HatManager>();
        rider.AddComponent<SkinManager>();
        rider.AddComponent<CheckIfOutOfBounds>();
        rider.AddComponent<PlayerRating>();

        GameObject scooter = Host.Child(rider, "Scooter");
        // The scooter uses two materials: slot 0 is the bike and slot 1 the skin.
        scooter.AddComponent<MeshRenderer>().materials = new[] { BikeMaterial, SkinMaterial };
        Host.Child(scooter, "Body");
        Host.Child(scooter, "HatSlot");
        Host.Child(rider, "Smoke").AddComponent<ParticleSystem>();
        GameObject oil = Host.Child(rider, "Oil");
        oil.AddComponent<ParticleSystem>();
        // The oil child spawns one OilSplat prefab, the only entry in the splatter array.
        Add<InstantiateOnParticleCol>(oil, ("splatter", new[] { Particles("OilSplat") }));
        Host.Child(rider, "TrailManager").AddComponent<TrailManager>();
        GameObject barrier = Host.Child(rider, "DashBarrier");
        barrier.AddComponent<LineRenderer>();
        barrier.AddComponent<DashBarrier>();
        GameObject burnout = Host.Child(rider, "Burnout");
        burnout.AddComponent<TrailRenderer>();
        burnout.AddComponent<Burnout>();

        GameObject canvas = Host.Child(rider, "CustomizationCanvas");
        Host.Child(Host.Child(Host.Child(canvas, "Customization"), "Selectors"), "Panel").AddComponent<Image>();
        GameObject icons = Host.Child(canvas, "AbilityIcons");
        var abilities = Add<AbilityManager>(rider);
        // Each of the nine icon children is named after the AbilityManager field it fills.
        foreach (string field in new[] { "nothingImage", "dashFasterImage", "biggerModelImage", "smallerModelImage", "noTrailImage", "goldBuffImage", "thiefBuffImage", "tipBuffImage", "oilSlickImage" })
        {
            Image icon = Host.Child(icons, field).AddComponent<Image>();
            // All ability icons start hidden.
            icon.enabled = false;
            Host.Set(abilities, field, icon);
        }
        GameObject indicators = Host.Child(rider, "DashIndicatorCanvas");
        // Two indicators are built, background first and then fill. Each DashIndicator is told
        // which one it is.
        foreach (bool background in new[] { true, false })
        {
            GameObject indicator = Host.Child(indicators, background ? "DashBackground" : "DashFill");
            Image image = indicator.AddComponent<Image>();
            image.enabled = false;
            Add<DashIndicator>(indicator, ("img", image), ("background", background));
        }
        return rider;
    }

    // ---- scenes ----

    // What every scene holds: camera, event system, fades, audio and pause.
    public static void Common()
    {
        GameObject camera = Obj("Main Camera", new Vector3(0, 20, -20));
        // The MainCamera tag makes Camera.main find this camera. ReadyUp looks it up by its name,
        // "Main Camera".
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        Obj("EventSystem", Vector3.zero).AddComponent<EventSystem>();
        Obj("SceneTransitions", Vector3.zero).AddComponent<SceneTransitions>();
        GameObject fade = Obj("TransitionCanvas", Vector3.zero);
        // The fade image starts inactive.
        Host.Child(fade, "FadeToBlack").AddComponent<Image>().gameObject.SetActive(false);
        // The tuple value is typed object so clips, bools and the prefab fit in one list. Each
        // name must match an AudioManager field.
        var clips = new (string, object)[]
        {
            ("orderDeliverySound", Clip("deliver")), ("goldenOrderDeliverySound", Clip("deliver-golden")),
            ("orderSpawnedSound", Clip("order-spawned")), ("goldenOrderSpawnedSound", Clip("golden-spawned")),
            ("dashBeginSound", Clip("dash")), ("playerCollisionSound", Clip("player-hit")), ("orderCollisionSound", Clip("pickup")),
            ("collisionSound", Clip("crash")), ("trailCollisionSound", Clip("trail-hit")), ("playerReadySound", Clip("ready")),
            ("playPlayerReadySound", true), ("allPlayersReadySound", Clip("all-ready")), ("tipSound", Clip("tip")),
            ("spawnSound", Clip("spawn")), ("playSpawnSound", true), ("lightsOnSound", Clip("lights-on")), ("music", Clip("music")),
            ("audioSourcePrefab", AudioSourcePrefab)
        };
        Add<AudioManager>(Obj("AudioManager", Vector3.zero), clips);
        Obj("PauseManager", Vector3.zero).AddComponent<PauseManager>();
        GameObject pauseMenu = Obj("PauseMenu", Vector3.zero);
        Button(pauseMenu, "Resume", RoundManager.ClosePausePopup);
        GameObject navigation = Obj("Navigation", Vector3.zero);
        // SceneBasedActivation receives the Back button as the object it modifies, together with
        // the "Main Menu" scene name and activeInScene false.
        Add<SceneBasedActivation>(navigation, ("sceneName", "Main Menu"), ("activeInScene", false),
            ("objectToModify", Button(navigation, "Back", RoundManager.ReturnToMenu).gameObject));
    }

    public static AudioClip Clip(string name) => new AudioClip(name);

    // The PlayerInputManager with its PlayerManager, and a spawn point for each rider.
    public static void Players(bool allowOutOfBounds)
    {
        GameObject manager = Obj("PlayerInputManager", Vector3.zero);
        // maxPlayerCount of 2 matches the two PlayerMaterials entries built below.
        Add<PlayerInputManager>(manager, ("playerPrefab", RiderPrefab), ("maxPlayerCount", 2));
        var riders = new object[2];
        for (int i = 0; i < 2; i++)
        {
            // Rider 0 spawns at (-4, 0.5, -8) and rider 1 at (4, 0.5, -8).
            Transform spawn = Obj("Spawn " + i, new Vector3(i == 0 ? -4 : 4, 0.5f, -8)).transform;
            riders[i] = Data(typeof(PlayerManager), "PlayerMaterials", ("barrier", Barrier[i]), ("trailMaterial", TrailMaterial[i]),
                ("outline", Outline[i]), ("fadedGlow", FadedGlow[i]), ("deliveryEffect", Particles("DeliveryConfetti")),
                ("color", PlayerColor[i]), ("spawnPoint", spawn), ("trailColor", PlayerColor[i]), ("trailContainer", TrailContainerPrefab));
        }
        // The PlayerMaterials array is built by Array so it matches the players field's element
        // type.
        Add<PlayerManager>(manager, ("hatPrefab", HatsPrefab), ("players", Array(typeof(PlayerManager), "PlayerMaterials", riders)),
            ("allowOutOfBounds", allowOutOfBounds), ("localPositionOffset", new Vector3(0, 0.2f, -1f)));
    }

    private static void MainMenu()
    {
        Common();
        GameObject menu = Obj("Menu", Vector3.zero);
        Button(menu, "Tutorial", RoundManager.GoToTutorial);
        Button(menu, "Play", RoundManager.GoToLevelSelect);
        Button quit = Button(menu, "Quit", null);
        // Quit is created with no listener so that its handler can come from the QuitGame
        // component added to the button's own object.
        quit.onClick.AddListener(quit.gameObject.AddComponent<QuitGame>().QuitTheGame);
        Button(menu, "Settings", null).gameObject.AddComponent<SettingsSelectOverrides>();
        GameObject audioToggle = Host.Child(menu, "AudioToggle");
        audioToggle.AddComponent<Toggle>();
        audioToggle.AddComponent<AudioToggle>();
        // The audio toggle object carries a Toggle, an AudioToggle and a Button whose click calls
        // AudioToggle.ToggleAudio.
        audioToggle.AddComponent<Button>().onClick.AddListener(AudioToggle.ToggleAudio);
        Add<DetectButton>(menu, ("key", KeyCode.L));
    }

    private static void LevelSelect()
    {
        Common();
        GameObject map = Obj("LevelMap", Vector3.zero);
        map.AddComponent<CanvasGroup>();
        var levels = new[]
        {
            Button(map, "Level1", () => SceneTransitions.Instance.SwitchToCustomization("Level1")).gameObject,
            Button(map, "Level2", () => SceneTransitions.Instance.SwitchToCustomization("Level2")).gameObject
        };
        RandomLevel random = Add<RandomLevel>(map, ("levels", levels), ("randomDuration", 1f), ("delayBetweenSwitching", 0.1f), ("buttons", map.GetComponent<CanvasGroup>()));
        // The Random button is made after RandomLevel exists so it can bind RandomlySelectOne. It
        // is not one of the levels RandomLevel chooses from.
        Button(map, "Random", random.RandomlySelectOne);
    }

    private static void ReadyUp()
    {
        Common();
        // Riders in the ready-up scene are allowed out of bounds.
        Players(true);
        GameObject truck = Obj("Truck", new Vector3(0, 0, 0));
        // This finds the camera Common just created, so it must come after Common().
        GameObject camera = GameObject.Find("Main Camera");
        Add<MaintainFollowDistance>(camera, ("target", truck.transform));
        // The truck and DriveUpSpot both start at the origin.
        Add<MoveObjectOnceSpawned>(Obj("DriveUp", Vector3.zero), ("objectsToMove", new System.Collections.Generic.List<GameObject> { truck }),
            ("direction", new Vector3(0, 0, 1)), ("mainCamera", camera), ("driveUpSpot", Obj("DriveUpSpot", new Vector3(0, 0, 0)).transform));
        Obj("ReadyUpManager", Vector3.zero).AddComponent<ReadyUpManager>();
    }

    private static void TimesUp()
    {
        Common();
        GameObject board = Obj("Scoreboard", Vector3.zero);
        // Program reads the "Title" text after the round to print the result.
        Add<DisplayScores>(board, ("title", Text(board, "Title")), ("blueScore", Text(board, "BlueScore")), ("pinkScore", Text(board, "PinkScore")),
            ("nextLevelButton", Button(board, "NextLevel", RoundManager.GoToNextLevel)), ("retryButton", Button(board, "Retry", RoundManager.RetryLevel)),
            ("mainMenuButton", Button(board, "MainMenu", RoundManager.ReturnToMenu)));
        Obj("Reviews", Vector3.zero).AddComponent<ReviewBank>();
        Coins();
    }

    private static void Coins()
    {
        GameObject coins = Obj("ScoreCoins", Vector3.zero);
        for (int i = 0; i < 2; i++)
        {
            GameObject coin = Host.Child(coins, "Coin " + i);
            // Coin 0 shows player 0 and coin 1 shows player 1.
            Add<CoinSpinBehavior>(coin, ("playerIndex", i), ("coinText", Text(coin, "Amount")));
        }
    }

    // A level: ground, the restaurants and their spawner, delivery points, the timer, the trackers,
    // the riders and the playtest setup, and a few props and hazards away from the streets.
    private static void Level()
    {
        Common();
        // The probability is set on the prefab before anything in this scene spawns an order.
        Host.Set(OrderPrefab.GetComponent<RandomSpecialness>(), "probability", GoldenProbability);
        GameObject ground = Obj("Ground", new Vector3(0, -0.5f, 0));
        ground.tag = "Ground";
        // The ground is centred at y -0.5 with a height of 1, so its top face is at y 0.
        Box(ground, new Vector3(200, 1, 200));

        var spawners = new OrderSpawner[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject restaurant = Obj("Restaurant " + i, new Vector3(i == 0 ? -8 : 8, 0, 2));
            // Restaurant 1 is turned 180 degrees to face restaurant 0 across x = 0.
            restaurant.transform.rotation = Quaternion.Euler(0, i == 0 ? 0 : 180, 0);
            // Each spawner is a child one unit above its restaurant, at x -8 or 8 and z 2.
            spawners[i] = Add<OrderSpawner>(Obj("Spawner", new Vector3(i == 0 ? -8 : 8, 1, 2), restaurant), ("spawnablePrefab", OrderPrefab));
        }
        // Only these two restaurant spawners are in the controller's array. The car's spawner is
        // never picked by it.
        Add<OrderSpawnController>(Obj("OrderSpawner", Vector3.zero), ("orderSpawners", spawners), ("spawnInterval", 2f));

        int n = 0;
        // Five delivery points are created: four corners at x ±14, z ±12, and one at (0, 16). n++
        // names them 0 to 4.
        foreach (Vector3 at in new[] { new Vector3(-14, 0.5f, 12), new Vector3(14, 0.5f, 12), new Vector3(0, 0.5f, 16), new Vector3(-14, 0.5f, -12), new Vector3(14, 0.5f, -12) })
        {
            GameObject point = Obj("DeliveryPoint " + n++, at);
            // Trigger boxes, 3 wide and 4 tall, detect a rider driving in.
            Box(point, new Vector3(3, 4, 3), true);
            point.AddComponent<DeliveryPoint>();
            Host.Child(point, "Outline").AddComponent<MeshRenderer>().material = BuildingMaterial;
            point.AddComponent<BuildingFader>();
        }

        GameObject timer = Obj("Timer", Vector3.zero);
        timer.AddComponent<Slider>().value = 1f;
        GameObject clock = Host.Child(timer, "Clock");
        clock.AddComponent<TimerClockBehavior>();
        TextMeshProUGUI clockText = Text(clock, "ClockText");
        Add<FollowClock>(Host.Child(timer, "ClockHand"), ("clock", clock));
        GameObject countdown = Obj("CountdownPopups", Vector3.zero);
        GameObject gifs = Host.Child(countdown, "CountdownWithGifs");
        Text(gifs, "Number");
        // Both countdowns start inactive. CountdownPopupManager activates one of them, chosen by
        // useGifs, only while it counts.
        gifs.SetActive(false);
        GameObject textOnly = Host.Child(countdown, "CountdownOnly");
        Text(textOnly, "Number");
        textOnly.SetActive(false);
        Add<CountdownPopupManager>(countdown, ("countdownWithGifs", gifs), ("countdownOnly", textOnly));
        Add<TimerManager>(timer, ("clock", clock), ("countdownPopups", countdown), ("clockText", clockText), ("tenSecText", Text(timer, "TenSecText")),
            ("timerTickAudioClip", Clip("tick")), ("timerTickAudioClipHigh", Clip("tick-high")), ("timesUpAudio", Clip("times-up")),
            ("secondsAllotted", SecondsAllotted));

        Obj("ScoreTracker", Vector3.zero).AddComponent<ScoreTracker>();
        Obj("LevelTracker", Vector3.zero).AddComponent<LevelTracker>();
        Obj("ApplyMaterial", Vector3.zero).AddComponent<ApplyMaterial>();
        Obj("ParticleManager", Vector3.zero).AddComponent<ParticleManager>();
        Add<MoneyPopup>(Obj("MoneyPopup", Vector3.zero), ("moneyPopupPrefab", Popup("MoneyPopup", true)), ("tipPopupPrefab", Popup("TipPopup", false)),
            ("finePopupPrefab", Popup("FinePopup", false)), ("popupHeight", 3f));
        GameObject ui = Obj("UI", Vector3.zero);
        Add<UIController>(ui, ("stateText", Text(ui, "StateText")));
        Coins();
        // Riders are added after the trackers, coins and UI they report to.
        Players(false);

        if (PlaytestSetup)
        {
            object[] options =
            {
                Data(typeof(Testing), "CustomizationOptions", ("hatIndex", 1), ("trailIndex", 0), ("abilityIndex", 6)),
                Data(typeof(Testing), "CustomizationOptions", ("hatIndex", 2), ("trailIndex", 1), ("abilityIndex", 1))
            };
            Add<Testing>(Obj("Testing", Vector3.zero), ("customizationOptions", Array(typeof(Testing), "CustomizationOptions", options)),
                ("disableTimer", false), ("disableGifPopups", false), ("disableCountdown", false), ("disableCoins", false));
        }
        Props();
    }

    // Props and hazards, far from the streets the riders use.
    private static void Props()
    {
        // Props sit at |x| of 25 or more and away from the restaurants and delivery points the
        // riders use.
        GameObject cone = Obj("Cone", new Vector3(40, 0.5f, 0));
        cone.tag = "Hazard";
        Box(cone, Vector3.one);
        Box(Obj("Wall", new Vector3(40, 1, 20)), new Vector3(1, 2, 10));

        GameObject lamp = Obj("StreetLight", new Vector3(-40, 3, 0));
        // The street light's bulb starts switched off.
        Host.Child(lamp, "Bulb").AddComponent<Light>().enabled = false;
        lamp.AddComponent<ToggleStreetLight>();
        GameObject sign = Obj("NeonSign", new Vector3(-40, 3, 5));
        sign.AddComponent<Light>();
        Add<PulseLight>(sign, ("duration", 1f), ("minIntensity", 0.2f), ("maxIntensity", 2f), ("onInstantiate", true));
        Add<Bob>(Obj("Balloon", new Vector3(-40, 5, 10)), ("bobbingSpeed", 5f), ("bobbingAmount", 0.5f));

        GameObject pedestrian = Obj("Pedestrian", new Vector3(60, 0.5f, 0));
        Box(pedestrian, Vector3.one);
        Host.Child(pedestrian, "Body").AddComponent<MeshRenderer>().material = new Material("Pedestrian");
        // Waypoint A is at the pedestrian's start, so the first Update reaches it and the
        // pedestrian heads for B. At speed 1 each 10-unit leg takes 10 seconds.
        var walk = new[] { Obj("Waypoint A", new Vector3(60, 0.5f, 0)).transform, Obj("Waypoint B", new Vector3(60, 0.5f, 10)).transform };
        Add<FollowWaypoints>(pedestrian, ("waypoints", walk), ("speed", 1f));
        Add<BecomeGhost>(pedestrian, ("ghostMaterial", GhostMaterial), ("floatSpeed", 2f), ("targetY", 4f), ("amplitude", 0.1f), ("frequency", 2f));

        GameObject portal = Obj("Portal", new Vector3(40, 0.5f, -20));
        Box(portal, new Vector3(2, 2, 2), true);
        // The portal sends its user to (0, 0.5, -8), midway between the two rider spawns.
        Add<Teleport>(portal, ("destination", Obj("PortalExit", new Vector3(0, 0.5f, -8)).transform));
        GameObject duck = Obj("Duck", new Vector3(40, 0.5f, -30));
        Box(duck, Vector3.one);
        Add<DestroyOnContactWithPlayer>(duck, ("destroyDelay", 0.25f));
        Vehicle(new Vector3(25, 1, -45));
    }

    // A vehicle on a loop of waypoints that may carry a parcel.
    private static void Vehicle(Vector3 at)
    {
        GameObject car = Obj("Car", at);
        Box(car, new Vector3(2, 2, 4));
        // The car starts at Stop B and heads first for Stop A, 20 units ahead. At speed 2 each leg
        // takes 10 seconds.
        var loop = new[] { Obj("Stop A", at + new Vector3(0, 0, 20)).transform, Obj("Stop B", at).transform };
        Add<FollowWaypoints>(car, ("waypoints", loop), ("speed", 2f));
        car.AddComponent<Trail>();
        // spawnAsBuilding is false for the car, unlike the restaurant spawners, which keep the
        // default.
        Add<OrderSpawner>(car, ("spawnAsBuilding", false));
        Add<OrderTrailingCars>(car, ("orderPrefab", OrderPrefab));
    }
}
