using UnityEngine;

/// <summary>
/// Holds the rider's dash trails under a copy of its trail container, shows the chosen one, and is
/// the state machine's dash effect: the shown trail emits while the rider dashes.
/// </summary>
public class TrailManager : MonoBehaviour, IEffect
{
    private GameObject trailsContainer;
    private int trailIndex;

    public void InitializeTrailsContainer(GameObject trailContainer, PlayerStateMachine stateMachine, Vector3 localPositionOffset, Color trailColor, Material trailMaterial, int trailIndex)
    {
        trailsContainer = Instantiate(trailContainer, transform);
        trailsContainer.transform.localPosition = localPositionOffset;
        foreach (Transform trail in trailsContainer.transform)
        {
            TrailRenderer trailRenderer = trail.GetComponent<TrailRenderer>();
            trailRenderer.material = trailMaterial;
            trailRenderer.startColor = trailColor;
            trailRenderer.endColor = trailColor;
            trailRenderer.emitting = false;
        }
        SetTrail(trailIndex);
        stateMachine.Effect = this;
    }

    public void SetTrail(int index)
    {
        trailIndex = index;
        for (int i = 0; i < trailsContainer.transform.childCount; i++)
        {
            trailsContainer.transform.GetChild(i).gameObject.SetActive(i == index);
        }
    }

    public void StartEffect()
    {
        trailsContainer.transform.GetChild(trailIndex).GetComponent<TrailRenderer>().emitting = true;
    }

    public void StopEffect()
    {
        trailsContainer.transform.GetChild(trailIndex).GetComponent<TrailRenderer>().emitting = false;
    }
}
