/*
 * Destroys this object half a second after it spawns; Update does nothing.
 */
using UnityEngine;

public class ProjectilE04AScript : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 0.5f);
    }

    void Update()
    {
        
    }
}
