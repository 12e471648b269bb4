/*
 * Drives the round clock. OnEnable places the clock at a start position and scale chosen from the
 * countdown settings, then starts TimerStartSequence. That sequence waits out the countdown, lets
 * Update ease the clock to its end position, and publishes RoundBegun and PlayersReady. This
 * object's own PlayersReady handler starts the timer: Update drains the slider, shows whole
 * seconds and starts the tick sounds at ten. When the slider reaches zero, Update runs EndGame,
 * which publishes RoundEnded, plays the time's-up sound and switches to the TimesUp scene.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimerManager : MonoBehaviour
{
    [SerializeField]
    private GameObject clock;
    [SerializeField]
    private GameObject countdownPopups;
    [SerializeField]
    private TextMeshProUGUI clockText;
    [SerializeField]
    private TextMeshProUGUI tenSecText;
    [SerializeField]
    private Light sunlight;
    private AudioSource source;
    [SerializeField]
    private AudioClip timerTickAudioClip;
    [SerializeField]
    private AudioClip timerTickAudioClipHigh;
    [SerializeField]
    private AudioClip timesUpAudio;
    /// <summary>
    /// Round length; the slider drops by 1 / secondsAllotted each second, so a full slider of 1
    /// empties in secondsAllotted seconds.
    /// </summary>
    [SerializeField]
    private float secondsAllotted = 60;
    private Slider slider;
    private bool startedTickAudio = false;
    private Vector3 clockStartPos;
    private Vector3 clockEndPos = new Vector3(-239.9f, -13.5f, 100);
    private Vector3 clockStartScale = new Vector3(50, 50, 50);
    private Vector3 clockEndScale = new Vector3(15, 15, 20);
    private int timerValue;
    private bool clockLerpSequence = false;
    private bool timerRunning = false;
    private float elapsed;

    private bool lightsOn = false; 

    private Subscription<PlayersReady> playersReadySubscription;

    void OnEnable()
    {

        // registering subscription
        playersReadySubscription = EventBus.Subscribe<PlayersReady>(_OnPlayersReady);
        
        slider = gameObject.GetComponent<Slider>();
        tenSecText.text = "";
        clock.SetActive(true);
        // depending on countdown or no countdown, timer animation will ease into different locations
        if (countdownPopups.GetComponent<CountdownPopupManager>().showCountdown)
        {
            if (countdownPopups.GetComponent<CountdownPopupManager>().useGifs)
            {
                clockStartPos = new Vector3(-193f, -190f, 100);
            }
            else
            {
                clockStartPos = new Vector3(-42.4f, -233.9f, 100);
                // Only this branch changes the start scale; the other branches keep the field's
                // initial scale.
                clockStartScale = new Vector3(22, 22, 22);
            }
        }
        else
        {
            clockStartPos = new Vector3(-0f, -237f, 100);
        }
        clock.transform.localPosition = clockStartPos;
        clock.transform.localScale = clockStartScale;
        clockText.text = secondsAllotted.ToString();

        StartCoroutine(TimerStartSequence());
    }

    void Start()
    {
        // source stays null when no object is named "AudioSource", and every later play call uses
        // ?. to skip in that case.
        source = GameObject.Find("AudioSource")?.GetComponent<AudioSourceManager>().effectsSource;
    }

    // Update is called once per frame
    void Update()
    {
        // animation that eases timer into gameplay view
        if (clockLerpSequence)
        {
            elapsed += Time.deltaTime;
            // Vector3.Lerp clamps progress at 1, so the clock arrives at 1.5 s and holds its end
            // position for the rest of the 2.5 s window.
            float progress = elapsed / 1.5f;
            clock.transform.localPosition = Vector3.Lerp(clockStartPos, clockEndPos, progress);
            clock.transform.localScale = Vector3.Lerp(clockStartScale, clockEndScale, progress);
        }

        if (timerRunning)
        {
            slider.value -= (1 / secondsAllotted) * Time.deltaTime;
            // With secondsAllotted 60 and the slider at 0.5, this gives (int)(30 + 1) = 31; the +1
            // keeps the display at 1 until the slider hits 0.
            timerValue = (int)(secondsAllotted * slider.value + 1);


            if (timerValue == 10 && !startedTickAudio)
            {
                StartCoroutine(TenSecondAudio());
                // The flag keeps the tick coroutine from starting again on later frames where
                // timerValue is still 10.
                startedTickAudio = true;
            }

            clockText.text = timerValue.ToString();

            if (timerValue <= 10)
            {
                tenSecText.text = timerValue.ToString();
            }
            if (slider.value <= 0)
            {
                StartCoroutine(EndGame());
                // Clearing timerRunning stops EndGame from being started again on later frames.
                timerRunning = false;
            }
        }
    }

    /// <summary>
    /// Waits for the countdown, eases the timer into view and then starts the round
    /// </summary>
    /// <returns></returns>
    IEnumerator TimerStartSequence()
    {
        if (countdownPopups.GetComponent<CountdownPopupManager>().showCountdown)
        {
            int time = countdownPopups.GetComponent<CountdownPopupManager>().GetSeconds();
            yield return new WaitForSeconds(time);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }
        clockLerpSequence = true;
        yield return new WaitForSeconds(2.5f);
        clockLerpSequence = false;
        yield return new WaitForSeconds(1.0f);
        // The PlayersReady published here is what starts this timer through _OnPlayersReady.
        EventBus.Publish(new RoundBegun());
        EventBus.Publish(new PlayersReady());
    }

    IEnumerator TenSecondAudio()
    {
        // Seven normal ticks then three high ticks, one per second, for ten in all.
        for (int i = 0; i < 7; i++)
        {
            source?.PlayOneShot(timerTickAudioClip);
            yield return new WaitForSeconds(1);
        }
        for (int i = 0; i < 3; i++)
        {
            source?.PlayOneShot(timerTickAudioClipHigh);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Called when time runs out. Switches to appropriate scoreboard scene and people read off the scores.
    /// </summary>
    /// <returns></returns>
    IEnumerator EndGame()
    {
        EventBus.Publish(new RoundEnded());
        tenSecText.text = "Time's Up!";
        tenSecText.fontSize = 100;
        Debug.Log("source: " + source);
        source?.PlayOneShot(timesUpAudio);
        // Waits two seconds so the time's-up text and sound play before the scene switch.
        yield return new WaitForSeconds(2);

        SceneTransitions.Instance.SwitchScene("TimesUp", true, 0.0f);
    }

    private void _OnPlayersReady(PlayersReady a)
    {
        // reset our tracking of game time
        elapsed = 0;
        timerRunning = true;
    }
}
