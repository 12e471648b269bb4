/*
 * Fades a full-screen black image and the shared audio between scenes. Instance points at the
 * first live copy, and any other copy removes itself. Start finds the image under a
 * TransitionCanvas object and, unless initialTransition is off, runs FadeFromBlack. FadeFromBlack
 * fades the image out and, for the first scene its AudioSourceManager counts, fades music and
 * effects in. SwitchScene and SwitchToCustomization run FadeToBlack, which fades the image in,
 * fades the audio down when resetMusic is set, then loads the target scene. Both fades publish a
 * SceneTransitionEvent when they begin and again after a completed fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransitions : MonoBehaviour
{
    private float transitionTime = 0.5f; // 500ms fade in and out
    [SerializeField] private bool initialTransition = true; // Set to false for first scene opened

    private Image fadeToBlackImg;

    public static string nextScene = "Level2"; // Default level

    public static SceneTransitions Instance;

    private void Awake()
    {

        if(Instance != null && Instance != this)
        {
            // Destroy(this) removes only this component and leaves its GameObject in place.
            Destroy(this);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        // Locate fade to black element
        GameObject transitionImg = GameObject.Find("TransitionCanvas");
        if (transitionImg)
        {
            // GetComponentInChildren skips inactive objects by default, so the first child is
            // switched on before the lookup and hidden again right after.
            transitionImg.transform.GetChild(0).gameObject.SetActive(true);
            fadeToBlackImg = transitionImg.GetComponentInChildren<Image>();
            fadeToBlackImg.gameObject.SetActive(false);
            if (initialTransition) StartCoroutine(FadeFromBlack());
        }

    }

    IEnumerator FadeFromBlack()
    {
        EventBus.Publish<SceneTransitionEvent>(new SceneTransitionEvent(true, true));

        if (!fadeToBlackImg)
        {
            Debug.LogWarning("Failed to locate the fade to black canvas. Did you add the prefab to this scene?");
            yield break;
        }

        GameObject audioSource = GameObject.Find("AudioSource");
        AudioSourceManager audioManager = audioSource?.GetComponent<AudioSourceManager>();
        // scenesActive counts scenes that have faded in with this manager. Audio fades in only
        // when the count reaches 1, so later scenes keep their current volume.
        if (audioManager != null) audioManager.scenesActive++;
        bool fadingInAudio = false;
        if (audioManager != null && audioManager.scenesActive == 1)
        {
            fadingInAudio = true;
        }

        AudioSource effectsSource = audioManager != null ? audioManager.effectsSource : null;
        AudioSource musicSource = audioManager != null ? audioManager.musicSource : null;
        float musicTargetVolume = 0f;
        float effectsTargetVolume = 0f;


        // Fade from black to transparent 
        if (musicSource && fadingInAudio)
        {
            musicTargetVolume = musicSource.volume; // Store music volume
            musicSource.volume = 0; // Initialize music at 0
        }

        if (effectsSource && fadingInAudio)
        {
            effectsTargetVolume = effectsSource.volume; // Store effects volume
            effectsSource.volume = 0; // Initialize effects at 0
        }


        fadeToBlackImg.gameObject.SetActive(true);

        float startTime = Time.time;
        // Alpha and volumes follow the elapsed fraction. For example, 0.25 s into the 0.5 s fade
        // the image is at alpha 0.5 and the music is at half its target.
        while (Time.time - startTime < transitionTime) {
            fadeToBlackImg.color = new Color(0, 0, 0, Mathf.Lerp(1, 0, (Time.time - startTime) / transitionTime));
            if (musicSource && fadingInAudio)
            {
                musicSource.volume = Mathf.Lerp(0, musicTargetVolume, (Time.time - startTime) / transitionTime);
            }
            if (effectsSource && fadingInAudio)
            {
                effectsSource.volume = Mathf.Lerp(0, effectsTargetVolume, (Time.time - startTime) / transitionTime);
            }
            
            yield return null;
        }

        // The loop can exit before the fraction reaches 1, so the volumes are set to their exact
        // targets here.
        if (musicSource && fadingInAudio)
        {
            musicSource.volume = musicTargetVolume;
        }
        if (effectsSource && fadingInAudio)
        {
            effectsSource.volume = effectsTargetVolume;
        }

        fadeToBlackImg.gameObject.SetActive(false);

        EventBus.Publish<SceneTransitionEvent>(new SceneTransitionEvent(false, true));


    }
    
    IEnumerator FadeToBlack(string sceneName, bool resetMusic = true, float delay = 0f)
    {

        if (delay > 0f) yield return new WaitForSeconds(delay);

        EventBus.Publish<SceneTransitionEvent>(new SceneTransitionEvent(true, false));

        if (!fadeToBlackImg)
        {
            Debug.LogWarning("Failed to locate the fade to black canvas. Did you add the prefab to this scene?");
            // Without the image the scene still switches, just with no fade.
            SceneManager.LoadScene(sceneName);
            yield break;
        }

        fadeToBlackImg.gameObject.SetActive(true);

        float startTime = Time.time;

        GameObject audioSource = GameObject.Find("AudioSource");
        AudioSource musicSource = audioSource?.GetComponent<AudioSourceManager>().musicSource;
        AudioSource effectsSource = audioSource?.GetComponent<AudioSourceManager>().effectsSource;
        float musicStartVolume = 0f;
        float effectsStartVolume = 0f;

        if (musicSource) musicStartVolume = musicSource.volume;
        if (effectsSource) effectsStartVolume = effectsSource.volume;

        while (Time.time - startTime < transitionTime)
        {
            fadeToBlackImg.color = new Color(0, 0, 0, Mathf.Lerp(0, 1, (Time.time - startTime) / transitionTime));
            // When resetMusic is set, each volume falls linearly from its starting level to zero;
            // otherwise the audio plays on unchanged.
            if (musicSource && resetMusic) musicSource.volume = (1 - ((Time.time - startTime) / transitionTime)) * musicStartVolume;
            if (effectsSource && resetMusic) effectsSource.volume = (1 - ((Time.time - startTime) / transitionTime)) * effectsStartVolume;
            yield return null;
        }
        // Forces full black, since the loop may stop just short of alpha 1.
        fadeToBlackImg.color = new Color(0, 0, 0, 1);

        // With resetMusic set, the AudioSource object is destroyed before the new scene loads.
        if (resetMusic && audioSource) Destroy(audioSource);

        // Load the new scene
        SceneManager.LoadScene(sceneName);

        // SceneManager.LoadScene finishes on the next frame, so this event goes out while the old
        // scene is still loaded.
        EventBus.Publish<SceneTransitionEvent>(new SceneTransitionEvent(false, false));

    }

    public void SwitchScene(string sceneName, bool resetMusic = true, float delay = 0f)
    {
        StartCoroutine(FadeToBlack(sceneName, resetMusic, delay));
    }

    /// <summary>
    /// Stores the real destination in the static nextScene, which outlives the scene load, then
    /// opens ReadyUp with the music still playing.
    /// </summary>
    public void SwitchToCustomization(string sceneName)
    {
        nextScene = sceneName;
        StartCoroutine(FadeToBlack("ReadyUp", false));
    }

}
