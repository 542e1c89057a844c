/*
 * Sets PlayerScript.ClearLevel and PlayerScript.ToEvent to 1 whenever a Player-tagged collider
 * enters this trigger.
 */
using UnityEngine;

public class ClearLevelAScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            PlayerScript.ClearLevel=1;
            PlayerScript.ToEvent=1;
        }
    }
}
