/*
 * Moves a projectile at bulletSpeed sideways and bulletUp upward, reassigning the velocity every
 * physics step so that gravity can't bend its path. It plays its clip once and is destroyed after
 * 1 s.
 */
using UnityEngine;

public class Enemy03BulletScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed;
    public float bulletUp = 3;
    public AudioSource audioSource;
    public AudioClip projectilSound;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 1f);
        audioSource.clip = projectilSound;
        audioSource.Play();
    }

    void FixedUpdate()
    {
        rb2D.velocity = new Vector2(bulletSpeed, bulletUp);
    }

    void OnTriggerEnter2D(Collider2D bulletCol)
    {
    }
}
