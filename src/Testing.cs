/*
 * Level test harness. On Start it can join numberOfPlayers players through PlayerInputManager and
 * give each one the hat, ability and trail indexes from customizationOptions. It also hides named
 * UI objects according to its flags. RoundBegun is published only after every player has joined,
 * and only when allowMovement is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class Testing : MonoBehaviour
{
    [SerializeField] private CustomizationOptions[] customizationOptions;
    
    [SerializeField] private int numberOfPlayers = 2;
    [SerializeField] private bool enablePlayer = true; // Turn on for debugging and playtesting
    [SerializeField] private bool allowMovement = true;

    [SerializeField] private bool disableTimer = true;
    [SerializeField] private bool disableGifPopups = true;
    [SerializeField] private bool disableCountdown = true;
    [SerializeField] private bool disableCoins = true;

    private void Start()
    {
        if (enablePlayer) StartCoroutine(SpawnPlayers());
        
        // GameObject.Find returns only active objects, and the ?. operator skips any name that is
        // not found.
        if (disableTimer) GameObject.Find("Timer")?.SetActive(false);
        if (disableGifPopups) GameObject.Find("CountdownWithGifs")?.SetActive(false);
        if (disableCountdown) GameObject.Find("CountdownOnly")?.SetActive(false);
        if (disableCoins) GameObject.Find("ScoreCoins")?.SetActive(false);
        
        // PauseMenu is hidden whatever the flags say.
        GameObject.Find("PauseMenu")?.SetActive(false);
    }

    private IEnumerator SpawnPlayers()
    {
        for (int i = 0; i < numberOfPlayers; i++)
        {
            // customizationOptions needs at least numberOfPlayers entries, since entry i
            // configures player i.
            GameObject curPlayer = PlayerInputManager.instance.JoinPlayer().gameObject;
            curPlayer.GetComponent<HatManager>().SetHat(customizationOptions[i].hatIndex);
            curPlayer.GetComponent<AbilityManager>().SetAbility(customizationOptions[i].abilityIndex);
            curPlayer.GetComponentInChildren<TrailManager>().SetTrail(customizationOptions[i].trailIndex);

            // Prevents Order Out Of Range bug where indexes don't match in random order
            yield return new WaitForSeconds(0.2f);
        }

        if (allowMovement)
        {
            EventBus.Publish<RoundBegun>(new RoundBegun());
        }
    }

    [System.Serializable]
    private class CustomizationOptions
    {
        public int hatIndex;
        public int trailIndex;
        public int abilityIndex;
    }
}
