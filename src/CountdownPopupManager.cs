using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Shows the countdown before a round, with the gif popups or the text-only one, counting down
/// seconds and then hiding it.
/// </summary>
public class CountdownPopupManager : MonoBehaviour
{
    public bool showCountdown = true;
    public bool useGifs = true;
    [SerializeField] private int seconds = 3;
    [SerializeField] private GameObject countdownWithGifs;
    [SerializeField] private GameObject countdownOnly;

    void Start()
    {
        if (showCountdown)
        {
            StartCoroutine(Countdown());
        }
    }

    public int GetSeconds()
    {
        return seconds;
    }

    private IEnumerator Countdown()
    {
        GameObject countdown = useGifs ? countdownWithGifs : countdownOnly;
        countdown.SetActive(true);
        TextMeshProUGUI countdownText = countdown.GetComponentInChildren<TextMeshProUGUI>();
        for (int i = seconds; i > 0; i--)
        {
            countdownText.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }
        countdown.SetActive(false);
    }
}
