using UnityEngine;

/// <summary>
/// Holds an AudioSource and a victory clip; its Start and Update are empty.
/// </summary>
public class TimesUpAudioManager : MonoBehaviour
{
    private AudioSource source;
    [SerializeField] private AudioClip victoryAudio;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
