using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Provides one shared registry, reached through Instance, that holds per-player rating components
/// keyed by their player object.
/// </summary>
public class PlayerRatings : MonoBehaviour
{

    
    private static PlayerRatings _instance;
    public static PlayerRatings Instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as missing. A replacement is
            // then looked up in the scene or, failing that, created on a new GameObject.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerRatings>();
                if (_instance == null)
                {
                    GameObject go = new GameObject("PlayerRatingsManager");
                    _instance = go.AddComponent<PlayerRatings>();
                }
            }
            return _instance;
        }
    }

    private Dictionary<GameObject, PlayerRating> playerRatings = new Dictionary<GameObject, PlayerRating>();

    public void UpdatePlayerRating(GameObject player, float orderRating)
    {
        if (playerRatings.ContainsKey(player))
        {
            PlayerRating rating = playerRatings[player];
        }
    }
}
