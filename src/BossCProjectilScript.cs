/*
 * Removes the object 0.5 seconds after it appears, or sooner when it enters a collider tagged
 * "Fence".
 */
using UnityEngine;

public class BossCProjectilScript : MonoBehaviour
{

    private void Start()
    {
        Destroy(gameObject, 0.5f);
    }
    private void Update()
    {
    }


    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }

    }




}
