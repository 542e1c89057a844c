/*
 * Moves in a straight line toward the point where the Player-tagged object stood when it spawned,
 * at speed units per second. It is destroyed on touching the player or a Fence-tagged collider, or
 * after 1.5 s.
 */
using UnityEngine;

public class E02CAProjectilScript : MonoBehaviour
{
    public float speed = 5f;
    private Transform player;
    Vector2 Objetive;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject, 1.5f);
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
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
