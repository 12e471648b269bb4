/*
 * Holds references to a music AudioSource and an effects AudioSource, plus an integer
 * scenesActive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class AudioSourceManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource effectsSource;
    public int scenesActive;
}
