using UnityEngine;

/// <summary>
/// Base for objects that spawn copies of a prefab set in the scene.
/// </summary>
public abstract class Spawner : MonoBehaviour
{
    [SerializeField] protected GameObject spawnablePrefab;

    public abstract void Spawn(int id);
}
