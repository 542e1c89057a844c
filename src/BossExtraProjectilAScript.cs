/*
 * Fixes a target at spawn, 3 units left of the player and slightly lower, plays its clip, then
 * moves toward that fixed point at speed units per second each physics step. It is destroyed on
 * touching the Player or after 2.5 s, which limits its travel to 6 × 2.5 = 15 units.
 */
using UnityEngine;

public class BossExtraProjectilAScript : MonoBehaviour
{
    
    public float speed = 6f;
    
    public BoxCollider2D colaider;

    public Animator animator;

    public Rigidbody2D rb2D;
    
    public AudioSource audioSource;

    private Vector2 Objetive;
    private Transform player;

    public AudioClip bulletA;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        // Only the y term is scaled: 1 × 6 × 0.02 = 0.12 units below the player for a 0.02 s
        // frame.
        Objetive = new Vector2(player.position.x - 3f, player.position.y - 1f * speed * Time.deltaTime);

        audioSource.clip = bulletA;
        audioSource.Play();
        
        
        
        Destroy(gameObject, 2.5f);

    }

    void FixedUpdate()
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
