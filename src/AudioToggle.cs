/*
 * Keeps a UI toggle in step with the global audio-enabled flag every frame, and publishes an event
 * that asks for audio to be toggled.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Toggle))]
public class AudioToggle : MonoBehaviour
{
    private Toggle toggle;

    void Awake()
    {
        toggle = this.GetComponent<Toggle>();
    }

    void Update()
    {
        // Overwriting isOn each frame means the toggle always shows AudioManager's current state.
        toggle.isOn = AudioManager.Instance.audioEnabled;
    }
    
    public static void ToggleAudio()
    {
        EventBus.Publish(new ToggleAudioEvent());
    }
}
