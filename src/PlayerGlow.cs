using UnityEngine;

/// <summary>
/// Start and Update are both empty, so this component does nothing.
/// </summary>
public class PlayerGlow : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
