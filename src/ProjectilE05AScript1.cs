/*
 * Moves at 3 units per second straight toward where the player stood at spawn. It is destroyed on
 * hitting the player or a Fence, or after 3 seconds.
 */
using UnityEngine;

public class ProjectilE05AScript1 : MonoBehaviour
{
    Transform player;
    public float speed = 3f;
    Vector2 Objetive;
    void Start()
    {
        // Needs an object tagged Player in the scene; otherwise the lookup returns null and
        // reading transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Captured once, so the projectile stops at this point rather than following the player.
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject,3f);
    }

  
    
    void FixedUpdate()
    {
        gameObject.transform.position = Vector2.MoveTowards(gameObject.transform.position, Objetive, speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
        if (col.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }
    }
     void LockSide() 
     {
        if(Enemy02AScript.faceLeft == true)
        {
        }
        if(Enemy02AScript.faceLeft == false)
        {
            
        }
    }
}
