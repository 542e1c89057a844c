using UnityEngine;

/// <summary>
/// The splash zone removes itself 3.5 seconds after it spawns.
/// </summary>
public class BossExtraProjectilCZoneSplashScript : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 3.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
