using UnityEngine;

/// <summary>
/// OnnTriggerEnter2D is not a Unity message name, so Unity never calls it on contact.
/// </summary>
public class ClearLevelAScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    void OnnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            PlayerScript.ClearLevel=1;
            PlayerScript.ToEvent=1;
        }
    }
}
