/*
 * Plays a sound and drives a projectile down-left at a fixed Rigidbody2D velocity, removing it
 * after one second.
 */
using UnityEngine;

public class ProjectilE14AScript : MonoBehaviour
{
    public float bulletSpeed = 3f;
    public float bulletUp = 2f;
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public AudioSource audioSource;
    public AudioClip projectilSound;
    void Start()
    {
        Destroy(gameObject, 1f);
        audioSource.clip = projectilSound;
        audioSource.Play();
    }


    void FixedUpdate()
    {
        // Reset every physics step, overriding gravity or bounces; at (-3, -2) the shot covers
        // about 3.6 units before removal.
        rb2D.velocity = new Vector2(-bulletSpeed, -bulletUp);
    }
}
