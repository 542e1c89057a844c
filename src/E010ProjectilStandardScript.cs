/*
 * Flies a spawned shot toward the point where the player stood when it started, and removes it
 * after one second or when it touches a Player- or Fence-tagged collider.
 */
using UnityEngine;

public class E010ProjectilStandardScript : MonoBehaviour
{ 

    private Transform player;

    private Vector2 Objetive;

    public float speed = 6;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The target is copied once here, so the shot doesn't follow the player's later movement.
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject, 1);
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
