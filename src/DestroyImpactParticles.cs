using UnityEngine;

/// <summary>
/// Impact particles remove themselves 0.5 seconds after they spawn.
/// </summary>
public class DestroyImpactParticles : MonoBehaviour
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
