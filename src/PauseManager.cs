/*
 * Toggles a global pause from keyboard Space or from any gamepad's Start button. Pausing sets
 * Time.timeScale to 0.001, selects the object named Resume for UI navigation, and publishes a
 * PauseEvent on the EventBus; resuming undoes each of these steps. A lazily found or created
 * singleton exposes the manager. Scene transition events and the two setters switch the pausable
 * flag, which the gamepad branch checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class PauseManager : MonoBehaviour
{
    public bool gameIsPaused;
    private static PauseManager _instance;

    public static PauseManager Instance
    {
        get
        {
            // The lookup uses the cached instance first, then any PauseManager in the scene, and
            // last a new GameObject with one added.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PauseManager>();

                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject("PauseManager");
                    _instance = singletonObject.AddComponent<PauseManager>();
                }
            }

            return _instance;
        }
    }

    bool pausable = true;

    Subscription<SceneTransitionEvent> scene_transition;
    private void Awake() {
        scene_transition = EventBus.Subscribe<SceneTransitionEvent>(_OnTransition);
    }

    private void _OnTransition(SceneTransitionEvent e) {
        // Pausing stays disabled from a transition's beginning event until its ending event.
        if(e.transitionBeginning) {
            pausable = false;
        }else{
            pausable = true;
        }
    }
    public void SetPausable(){
        pausable = true;
    }

    public void SetNotPausable(){
        pausable = false;
    }

    private void Update()
    {
        // for keyboard input
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (!gameIsPaused)
            {
                PauseGame();
            }
            else if(gameIsPaused)
            {
                PlayGame();
            }
        }

        //for controller input
        bool gamepadStart = false;
        // A press of Start on any connected pad counts, and presses on several pads in one frame
        // still toggle only once.
        foreach (var gamepad in Gamepad.all)
		    if (gamepad.startButton.wasPressedThisFrame)
                gamepadStart = true;
        
        if (gamepadStart && !gameIsPaused && pausable)
		{
            PauseGame();
        }
		else if (gamepadStart && gameIsPaused && pausable)
		{
            PlayGame();
        }
		


        
    }

    public void PauseGame()
    {
        // GameObject.Find matches active objects by name, so if no active Resume object exists,
        // the selection is cleared instead.
        EventSystem.current.SetSelectedGameObject(GameObject.Find("Resume"));
        Time.timeScale = 0.001f;
        gameIsPaused = true;
        EventBus.Publish<PauseEvent>(new PauseEvent(true));
    }

    public void PlayGame()
    {
        EventSystem.current.SetSelectedGameObject(null);
        Time.timeScale = 1f;
        gameIsPaused = false;
        EventBus.Publish<PauseEvent>(new PauseEvent(false));
    }
}
