/*
 * Moves at 5 units per second toward where the player stood at spawn. It is destroyed on hitting
 * the player or anything tagged Fence, or after 3 seconds.
 */
using UnityEngine;

public class ProjectilE011AScript : MonoBehaviour
{
    Transform player;
    public float speed = 5f;
    Vector2 Objetive; 
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Fixed at spawn, and MoveTowards never passes it, so a missed shot rests here until the
        // timer ends.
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
}
