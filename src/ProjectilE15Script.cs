/*
 * Removes this projectile object half a second after it spawns.
 */
using UnityEngine;

public class ProjectilE15Script : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, .5f);
    }

    void Update()
    {
        
    }
}
