/*
 * Removes its own object as soon as a collider tagged Player enters its 2D trigger.
 */
using UnityEngine;

public class ArmorRecoveryScript : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }
}
