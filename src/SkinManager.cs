using UnityEngine;

/// <summary>
/// Keeps the rider's skin material, found on the scooter when the rider spawns.
/// </summary>
public class SkinManager : MonoBehaviour
{
    private Material skinMaterial;

    public void InitializeSkin(Material skin)
    {
        skinMaterial = skin;
    }
}
