/*
 * Plays its clip at spawn, moves with a constant velocity set every physics step, and is destroyed
 * after 1 second.
 */
using UnityEngine;

public class ProjectilE03CScript : MonoBehaviour
{

    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed, bulletUp = 3f;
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
        // Setting the velocity each step overrides any change from gravity or contacts.
        // bulletSpeed has no initializer, so it is 0 unless set in the inspector.
        rb2D.velocity = new Vector2(bulletSpeed, bulletUp);
    }

    void OnTriggerEnter2D(Collider2D bulletCol)
    {
        bulletCol.CompareTag("Player");
    }
}
