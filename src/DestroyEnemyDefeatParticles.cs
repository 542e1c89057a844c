using UnityEngine;

/// <summary>
/// Defeat particles remove themselves 0.5 seconds after they spawn.
/// </summary>
public class DestroyEnemyDefeatParticles : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
