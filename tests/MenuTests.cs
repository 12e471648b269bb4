using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenusLoadTheirScenesThroughAFade()
    {
        Game.Load("Main Menu");
        Host.Run(0.6f);
        Assert.Null(GameObject.Find("Back"));
        AudioSource music = GameObject.Find("AudioSource").GetComponent<AudioSourceManager>().musicSource;
        Game.Click("Tutorial");
        Host.Run(0.25f);
        Image fade = GameObject.Find("FadeToBlack").GetComponent<Image>();
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "Tutorial", 1f));

        Host.Run(0.6f);
        Game.Click("Back");
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "Main Menu", 1f));
        Host.Run(0.6f);
        Host.PressKey(KeyCode.L);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "LevelSelect", 1f));

        Host.Run(0.6f);
        SceneTransitions.nextScene = "";
        var rolls = Game.Record<RandomLevelSelect>();
        Game.Click("Random");
        Assert.Single(rolls);
        Assert.NotNull(EventSystem.current.currentSelectedGameObject);
        Host.Run(1.2f);
        Assert.Contains(SceneTransitions.nextScene, new[] { "Level1", "Level2" });
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "ReadyUp", 1f));

        Host.LoadScene("TimesUp");
        LevelTracker.mostRecentLevel = 4;
        Host.Run(0.6f);
        Game.Click("NextLevel");
        Assert.Equal("Level2", SceneTransitions.nextScene);
        Game.Click("Retry");
        Assert.Equal("Level1", SceneTransitions.nextScene);
        Host.LoadScene("TimesUp");
        Host.Run(0.6f);
        Game.Click("MainMenu");
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "Main Menu", 1f));
    }

    [Fact]
    public void SpaceOrStartPausesAndResumesButNotStartDuringATransition()
    {
        Game.Load("Level1");
        Host.Run(0.6f);
        var pauses = Game.Record<PauseEvent>();
        PauseManager pause = PauseManager.Instance;
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(pause.gameIsPaused);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.False(pause.gameIsPaused);
        Assert.Equal(1f, Time.timeScale);

        Gamepad pad = Gamepad.Add();
        pad.startButton.Press();
        Host.Frame();
        Assert.True(pause.gameIsPaused);
        RoundManager.ClosePausePopup();
        Assert.False(pause.gameIsPaused);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Assert.Equal(new[] { true, false, true, false }, pauses.Select(p => p.paused));

        SceneTransitions.Instance.SwitchScene("Level2");
        pad.startButton.Press();
        Host.Frame();
        Assert.False(pause.gameIsPaused);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(pause.gameIsPaused);
    }

    [Fact]
    public void MusicCarriesAcrossScenesEventsSoundAndTheToggleMutes()
    {
        Game.Load("Main Menu");
        Host.Run(0.6f);
        GameObject sources = GameObject.Find("AudioSource");
        Assert.True(sources.GetComponent<AudioSourceManager>().musicSource.isPlaying);
        Assert.Contains(Host.Sounds, s => s.StartsWith("music"));
        Host.PressKey(KeyCode.L);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "LevelSelect", 1f));
        Host.Run(0.6f);
        Assert.Equal(sources, GameObject.Find("AudioSource"));
        Assert.Single(Host.Logs, l => l == "starting new music");
        Assert.Equal(1f, sources.GetComponent<AudioSourceManager>().musicSource.volume);

        EventBus.Publish(new SoundEvent(Scenes.Clip("honk"), 0.4f));
        EventBus.Publish(new TurnOnLights());
        Assert.Contains("honk @0.4", Host.Sounds);
        Assert.Contains("lights-on @1", Host.Sounds);

        Host.LoadScene("Main Menu");
        Toggle toggle = GameObject.Find("AudioToggle").GetComponent<Toggle>();
        Game.Click("AudioToggle");
        Host.Run(0.1f);
        Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
        Assert.False(toggle.isOn);
        Game.Click("AudioToggle");
        Host.Run(0.1f);
        Assert.True(toggle.isOn);
    }

    [Fact]
    public void QuitAsksTheApplicationToQuit()
    {
        Game.Load("Main Menu");
        Host.Frame();
        Game.Click("Quit");
        Assert.True(Host.QuitRequested);
        Assert.Contains("Application.Quit", Host.Logs);
    }

    [Fact]
    public void LightsAndPropsReact()
    {
        Game.Load("Level1", playtest: true);
        GameObject rider = Game.PlaytestRiders()[0];
        Light sign = GameObject.Find("NeonSign").GetComponent<Light>();
        float low = 10, high = 0;
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            low = Mathf.Min(low, sign.intensity);
            high = Mathf.Max(high, sign.intensity);
        }
        Assert.True(low < 0.4f && high > 1.8f);
        // A sign left at the default duration of 0 still lets the frames go on.
        Light dim = null;
        Host.Build(() =>
        {
            GameObject dimSign = Scenes.Obj("DimSign", new Vector3(-40, 3, 8));
            dim = dimSign.AddComponent<Light>();
            Scenes.Add<PulseLight>(dimSign, ("minIntensity", 0.2f), ("maxIntensity", 2f), ("onInstantiate", true));
        });
        Host.Frame();
        Host.Frame();
        Assert.Equal(0.2f, dim.intensity, 3);

        Light bulb = GameObject.Find("StreetLight").GetComponentInChildren<Light>();
        EventBus.Publish(new TurnOnLights());
        bool flickered = false;
        for (int i = 0; i < 90; i++)
        {
            Host.Frame();
            flickered |= !bulb.enabled;
        }
        Assert.True(flickered && bulb.enabled);

        GameObject clock = GameObject.Find("Clock");
        Quaternion tilt = clock.transform.rotation;
        Host.Run(0.5f);
        Assert.NotEqual(tilt, clock.transform.rotation);
        Assert.Equal(clock.transform.localPosition + new Vector3(-5, 48, -98), GameObject.Find("ClockHand").transform.localPosition);

        Bob balloon = GameObject.Find("Balloon").GetComponent<Bob>();
        balloon.StartBob();
        Host.Run(0.15f);
        Assert.NotEqual(5f, balloon.transform.position.y);
        balloon.StopBob();
        Assert.Equal(5f, balloon.transform.position.y, 4);

        BuildingFader fader = Object.FindObjectOfType<BuildingFader>();
        MeshRenderer outline = fader.GetComponentInChildren<MeshRenderer>();
        fader.FadeNow();
        Host.Run(0.5f);
        Assert.StartsWith("Transparent palette", outline.material.name);
        Assert.Equal(0.4f, outline.material.color.a, 2);
        fader.ResetFade();
        Host.Run(0.5f);
        Assert.StartsWith("Opaque palette", outline.material.name);

        GameObject pedestrian = GameObject.Find("Pedestrian");
        Host.Run(1f);
        Assert.True(pedestrian.transform.position.z > 0.5f);
        // Rising 0.067 a frame, the ghost passes over the stop band.
        Host.Set(pedestrian.GetComponent<BecomeGhost>(), "floatSpeed", 4f);
        Game.Place(rider, pedestrian.transform.position.x, pedestrian.transform.position.z);
        Assert.StartsWith("Ghost", pedestrian.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.False(pedestrian.GetComponent<FollowWaypoints>().enabled);
        Assert.True(Host.RunUntil(() => pedestrian == null, 3f));

        Game.Place(rider, 40, -20);
        Assert.Equal(new Vector3(0, 0.5f, -8), rider.transform.position);

        GameObject duck = GameObject.Find("Duck");
        Game.Place(rider, 40, -30);
        Assert.NotNull(duck);
        Host.Run(0.3f);
        Assert.True(duck == null);

        ParticleSystem oil = rider.transform.Find("Oil").GetComponent<ParticleSystem>();
        Host.ParticleHit(oil, GameObject.Find("Ground"), new Vector3(3, 0, 3));
        Assert.Equal(new Vector3(3, 0, 3), GameObject.Find("OilSplat(Clone)").transform.position);

        Game.Load("Main Menu");
        Host.Frame();
        GameObject settings = GameObject.Find("Settings");
        EventSystem.current.SetSelectedGameObject(settings);
        Assert.Equal((Color)new Color32(221, 226, 92, 255), settings.GetComponentInChildren<TextMeshProUGUI>().color);
        EventSystem.current.SetSelectedGameObject(null);
        Assert.Equal((Color)new Color32(106, 106, 106, 255), settings.GetComponentInChildren<TextMeshProUGUI>().color);
    }

    [Fact]
    public void VehiclesCarryParcelsThatRidersCanTake()
    {
        Game.Load("Level1", playtest: true, parcel: true);
        GameObject car = GameObject.Find("Car");
        GameObject[] riders = Game.PlaytestRiders();
        Assert.True(car.transform.position.z > -45f);
        Order parcel = car.GetComponent<Trail>().GetFollowerAtIndex(0).GetComponent<Order>();
        Assert.True(parcel.isInCarTrail && parcel.GetDeliveryPoint().GetInUse());
        Assert.Equal(3f, Vector3.Distance(car.transform.position, parcel.transform.position), 2);
        // A second follower chains on behind the first.
        GameObject crate = null;
        Host.Build(() => crate = Scenes.Obj("Crate", car.transform.position));
        car.GetComponent<Trail>().AddFollower(crate);
        Host.Frame();
        Assert.Equal(6f, Vector3.Distance(car.transform.position, crate.transform.position), 2);
        car.GetComponent<Trail>().RemoveFollower(crate);

        Game.Place(riders[0], parcel.transform.position.x, parcel.transform.position.z);
        Assert.Equal(riders[0], parcel.holder);
        Assert.Equal(0, car.GetComponent<Trail>().FollowersCount());
        Game.Place(riders[0], 40, 0);
        Game.Place(riders[1], parcel.transform.position.x, parcel.transform.position.z);
        Assert.Null(parcel.holder);
        Object.Destroy(car);
        Host.Frame();
        Assert.True(parcel.GetDeliveryPoint().GetInUse());

        Game.Load("Level1", parcel: true);
        car = GameObject.Find("Car");
        Host.Frame();
        Order lost = car.GetComponent<Trail>().GetFollowerAtIndex(0).GetComponent<Order>();
        DeliveryPoint point = lost.GetDeliveryPoint();
        Object.Destroy(car);
        Host.Frame();
        Assert.False(point.GetInUse());
        Assert.True(lost == null);
    }

    [Fact]
    public void TheArrowKeyCharacterMovesAndJumpsWithABuffer()
    {
        Game.Load("Level1");
        GameObject character = null;
        Host.Build(() =>
        {
            character = Scenes.Obj("Character", new Vector3(50, 0.4f, 50));
            character.AddComponent<Rigidbody>().useGravity = false;
            Scenes.Box(character, Vector3.one);
            var flat = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            Scenes.Add<ArrowKeyMovement>(character, ("accelerationMultiplierByDist", flat), ("gravityModifierBySpeed", flat));
        });
        Rigidbody body = character.GetComponent<Rigidbody>();
        Host.PressButton("Jump");
        Host.Run(0.05f);
        Assert.Equal(10f, body.velocity.y, 0);
        Host.ReleaseButton("Jump");

        // Pressed in the air just before landing, the jump waits in its buffer.
        Assert.True(Host.RunUntil(() => body.velocity.y < 0 && character.transform.position.y < 1.3f, 3f));
        Host.PressButton("Jump");
        Host.Frame();
        Host.ReleaseButton("Jump");
        Assert.True(body.velocity.y < 0);
        Assert.True(Host.RunUntil(() => body.velocity.y > 5f, 0.25f));

        Host.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Assert.Equal(5f, body.velocity.x, 2);
    }
}
