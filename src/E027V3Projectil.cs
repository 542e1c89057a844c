/*
 * Destroys its own game object 0.9 s after it starts.
 */
using UnityEngine;

public class E027V3Projectil : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject,0.9f);
    }
    void Update()
    {
    }
}
