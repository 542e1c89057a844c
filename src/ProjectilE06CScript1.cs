/*
 * Shows a short-lived projectile mirrored to match E06CScript's facing at spawn, then removes it
 * after half a second.
 */
using UnityEngine;

public class ProjectilE06CScript1 : MonoBehaviour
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
        // Set once in Start, so a later turn never flips a shot already out; x is 1 when facing
        // left, -1 otherwise.
        if (E06CScript.faceLeft == true)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        if (E06CScript.faceLeft == false)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }
}
