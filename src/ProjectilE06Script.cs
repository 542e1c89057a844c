/*
 * Shows a projectile object that removes itself half a second after it spawns.
 */
using UnityEngine;

public class ProjectilE06Script : MonoBehaviour
{
    static bool faceLeft;
    void Start()
    {
        LockSide();
        Destroy(gameObject, .5f);
    }

    void Update()
    {
        
    }

    void LockSide()
    {
    }
}
