/*
 * Moves toward the Player's position captured at spawn and plays its clip once. It is removed on
 * hitting the Player or a Fence, or after two seconds.
 */
using UnityEngine;

public class BossAProjectilCScript : MonoBehaviour
{
    public float speed = 5f;
    private Transform player;
    private Vector2 Objetive;
    public AudioSource audioSource;
    public AudioClip ProjectilSound;
    
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);

        Destroy(gameObject, 2f);

        audioSource.clip = ProjectilSound;
        audioSource.Play();
    }

    void FixedUpdate()
    {
        // At speed 5 the shot covers at most 10 units in its two-second life, so a target farther
        // away is never reached.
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
