using UnityEngine;

public class E01V2ProjectilScript : MonoBehaviour
{
    /// <summary>
    /// Projectile lives only 0.2 s and is then destroyed.
    /// </summary>
    void Start()
    {
        Destroy(gameObject, .2f);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
