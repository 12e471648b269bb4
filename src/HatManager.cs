using UnityEngine;

/// <summary>
/// Keeps the rider's hat object, whose children are the hats, and shows the chosen one.
/// </summary>
public class HatManager : MonoBehaviour
{
    private GameObject hats;

    public void InitializeHatsContainer(GameObject hat, int hatIndex, Color color)
    {
        hats = hat;
        foreach (Transform child in hats.transform)
        {
            child.GetComponent<Renderer>().material.color = color;
        }
        SetHat(hatIndex);
    }

    public void SetHat(int index)
    {
        for (int i = 0; i < hats.transform.childCount; i++)
        {
            hats.transform.GetChild(i).gameObject.SetActive(i == index);
        }
    }
}
