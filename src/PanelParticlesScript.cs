/*
 * Destroys its own game object 0.6 seconds after it starts.
 */
using UnityEngine;

public class PanelParticlesScript : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, .6f);
    }


    void Update()
    {
        
    }
}
