/*
 * Recolors the child TextMeshPro label when UI navigation selects or deselects this object, with
 * one fixed color for each state; Start caches the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingsSelectOverrides : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    private TextMeshProUGUI buttonText;

    void Start()
    {
        buttonText = gameObject.GetComponentInChildren<TextMeshProUGUI>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        buttonText.color = new Color32(221, 226, 92, 255);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        buttonText.color = new Color32(106, 106, 106, 255);
    }
}
