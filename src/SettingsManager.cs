/*
 * Holds Inspector references to the accelerate and reverse binding dropdowns and their default and
 * alternate option labels, with no behavior of their own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class SettingsManager : MonoBehaviour
{
    [SerializeField]
    private TMP_Dropdown accelerateDropdown;
    [SerializeField]
    private string accelerateDefaultOption;
    [SerializeField]
    private string accelerateAltOption;
    [SerializeField]
    private TMP_Dropdown reverseDropdown;
    [SerializeField]
    private string reverseDefaultOption;
    [SerializeField]
    private string reverseAltOption;

}
