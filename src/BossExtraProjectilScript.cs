using UnityEngine;

/// <summary>
/// This projectile removes itself 0.6 seconds after it spawns.
/// </summary>
public class BossExtraProjectilScript : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.6f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
