/*
 * Flies toward the spot where the player stood when it spawned, and is destroyed after one second
 * or on touching the player or a fence.
 */
using UnityEngine;
public class E013V2ProjectilScript : MonoBehaviour
{
    public float speed = 3f;
    Transform player; //Position of the player
    Vector2 Objetive;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The target is captured only once, so the shot doesn't follow the player. At speed 3 it
        // covers roughly 3 units before the one-second timer removes it.
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject, 1);
    }
    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);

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
