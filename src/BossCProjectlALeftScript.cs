/*
 * At spawn it records a point at the player's x, just below the player's y. Because MoveTowards
 * gets a negative step, each physics step pushes the object away from that point at 0.1 units per
 * second, and it is destroyed after 1 second or on touching the player.
 */
using UnityEngine;

public class BossCProjectlALeftScript : MonoBehaviour
{
    public float speed = 0.1f;
    public BoxCollider2D colaider;
    public Animator animator;
    public Rigidbody2D rb2D;
    public AudioSource audioSource;
    private Vector2 Objetive;
    private Transform player;
    
    void Start()
    {

        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y - (speed * 3) * Time.deltaTime);
        Destroy(gameObject, 1);
    }
    private void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, -speed * Time.deltaTime);
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }
}
