using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static helpers for scene navigation from menus and popups.
/// </summary>
public class RoundManager : MonoBehaviour
{
    public static int playerCount;


    /// <summary>
    /// Simply closes the pause popup
    /// </summary>
    public static void ClosePausePopup(){
        PauseManager.Instance.PlayGame();
    }

    /// <summary>
    /// Returns the players to the main menu screen
    /// </summary>
    public static void ReturnToMenu(){
        // Unpauses before leaving, so the next scene does not start paused.
        if (PauseManager.Instance.gameIsPaused){
            RoundManager.ClosePausePopup();
        }
        SceneTransitions.Instance.SwitchScene("Main Menu", true, 0.0f);
    }

    /// <summary>
    /// Takes the players to the tutorial
    /// </summary>
    public static void GoToTutorial(){
        SceneTransitions.Instance.SwitchScene("Tutorial", true, 0.0f);
    }

    /// <summary>
    /// Returns the players to the level-select map
    /// </summary>
    public static void GoToLevelSelect(){
        SceneTransitions.Instance.SwitchScene("LevelSelect", false, 0.0f);
    }

    /// <summary>
    /// Starts the next level in the build
    /// </summary>
    public static void GoToNextLevel(){
        if (PauseManager.Instance.gameIsPaused){
            RoundManager.ClosePausePopup();
        }

        // Gets the scene name from its build path, e.g. "Assets/Scenes/Level2.unity" gives
        // "Level2". The next level is the build index after the most recent one.
        string path = SceneUtility.GetScenePathByBuildIndex(LevelTracker.mostRecentLevel + 1);
        int start = path.LastIndexOf('/') + 1; // Start after the last '/'
        int end = path.LastIndexOf('.'); // End before the last '.'
        string desiredString = path.Substring(start, end - start);

        SceneTransitions.Instance.SwitchToCustomization(desiredString);
    }

    /// <summary>
    /// Attempts to restart the level from the beginning
    /// </summary>
    public static void RetryLevel(){
        if (PauseManager.Instance.gameIsPaused){
            RoundManager.ClosePausePopup();
        }

        // Uses the same path-to-name step as GoToNextLevel, but for the most recent level itself.
        string path = SceneUtility.GetScenePathByBuildIndex(LevelTracker.mostRecentLevel);
        int start = path.LastIndexOf('/') + 1; // Start after the last '/'
        int end = path.LastIndexOf('.'); // End before the last '.'
        string desiredString = path.Substring(start, end - start);

        SceneTransitions.Instance.SwitchToCustomization(desiredString);
    }
}
