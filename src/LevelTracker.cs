using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in each level scene and records that level's build index when it starts, so the TimesUp
/// screen can retry it or go to the next one.
/// </summary>
public class LevelTracker : MonoBehaviour
{
    public static int mostRecentLevel;

    // The number of scenes in the build; the last level stands just before the one scene that
    // follows the levels.
    public static int MAX_LEVEL => SceneManager.sceneCountInBuildSettings;

    void Start()
    {
        mostRecentLevel = SceneManager.GetActiveScene().buildIndex;
    }
}
