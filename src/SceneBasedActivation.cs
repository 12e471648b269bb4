/*
 * On Awake, sets objectToModify's active state to activeInScene, but only when the active scene's
 * name equals sceneName; otherwise the object is left as it is.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class SceneBasedActivation : MonoBehaviour
{
    [SerializeField] private string sceneName;
    [SerializeField] private bool activeInScene;
    [SerializeField] private GameObject objectToModify;

    void Awake()
    {
        if(SceneManager.GetActiveScene().name == sceneName)
        {
            objectToModify.SetActive(activeInScene);
        }
    }
}
