using UnityEngine;

public class DetectButton : MonoBehaviour
{
    [SerializeField] private KeyCode key;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding the key triggers
        // once.
        if (Input.GetKeyDown(key))
        {
            RoundManager.GoToLevelSelect();
        }
    }
}
