/*
 * Flies a projectile at 6.5 units per second toward the point where the player stood when it
 * spawned, without homing. It is removed after 1 s or on touching a collider tagged "Player" or
 * "Fence".
 */
using UnityEngine;
using UnityEngine.UI;

public class E05CAV2ProjectilScript : MonoBehaviour
{
    private Transform player;
    public float speed = 6.5f;
    private Vector2 Objetive;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(gameObject, 1f);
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
