using UnityEngine;

/// <summary>
/// Base for the popups shown over the level.
/// </summary>
public class Popup : MonoBehaviour
{
}
