/*
 * Sends a projectile straight toward a point fixed at spawn: the player's x, slightly below the
 * player's y, offset in proportion to the frame time at spawn. It plays its clip once, moves at
 * speed units per second, stops at that point, and is destroyed after 2 seconds or on touching the
 * player.
 */
using UnityEngine;

public class BossCProjectilALeftScript : MonoBehaviour
{
    public float speed = 12f;
    public BoxCollider2D colaider;
    public Animator animator;
    public Rigidbody2D rb2D;
    public AudioSource audioSource;
    public AudioClip bulletA;
    private Vector2 Objetive;
    private Transform player;
    void Start()
    {

        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y - (speed * 5) * Time.deltaTime);
        
            audioSource.clip = bulletA;
            audioSource.Play();
        
        Destroy(gameObject, 2);
    }
    private void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }
}
