/*
 * Moves at 3 units per second straight toward where the player stood at spawn. It is destroyed on
 * hitting the player or a Fence, or after 1 second.
 */
using UnityEngine;

public class ProjectilE02AScript1 : MonoBehaviour
{
    Transform player;
    public float speed = 3f;
    Vector2 Objetive;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Captured once, so the projectile stops at this point rather than following the player.
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject,1f);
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
}
