/*
 * Moves a projectile like the rising one, except the vertical velocity is -bulletDown, so it
 * descends at 3 units per second by default. It also lives 1 s and plays its clip on start.
 */
using UnityEngine;

public class Enemy03UpBulletScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed;
    public float bulletDown = 3;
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
        rb2D.velocity = new Vector2(bulletSpeed, -bulletDown);
    }
    void OnTriggerEnter2D(Collider2D bulletCol)
    {
    }
}
