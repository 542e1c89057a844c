/*
 * Flies at speed toward where the player stood when it spawned. It removes itself on touching the
 * Player or a Fence, or after 1 s.
 */
using UnityEngine;

public class E06V3ProjectilScript : MonoBehaviour
{
    public GameObject ProjectilSplash;
    public Transform SpawnSplash;
    public float speed = 6f;
    Transform player;
    Vector2 Objetive;
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);
        Destroy(this.gameObject, 1f);
    }
    void FixedUpdate()
    {
        // At the default 6 units per second it covers at most 6 units in its 1 s life, stopping on
        // the target point if it reaches it.
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Destroy(this.gameObject);
        }
        if (col.CompareTag("Fence"))
        {
            Destroy(this.gameObject);
        }
    }
}
