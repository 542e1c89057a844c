/*
 * Removes its GameObject 0.3 seconds after starting; its physics step does nothing.
 */
using UnityEngine;

public class E08ProjectilRightScript : MonoBehaviour
{
    void Start()
    {
        Destroy(this.gameObject, 0.3f);
    }

    void FixedUpdate()
    {

    }
}
