/*
 * Fires a player bullet at 20 units per second in the direction given by PlayerAScript's static
 * facing flags at spawn, and plays its sound. It is removed after one second, or 0.1 seconds after
 * it enters an Enemy-tagged trigger.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public AudioSource audioSource;
    public AudioClip bulletSound;
    public float bulletSpeed;
    public float bulletUp;
    private static bool faceLeft, faceRight, faceUp, faceDown;

    void Start()
    {
        Destroy(gameObject, 1f);
        // Runs once in Start, so the direction is fixed at spawn and later turns of the player do
        // not steer the bullet.
        LockSideSpawn();
        audioSource.clip=bulletSound;
        audioSource.Play();
    }

    void FixedUpdate()
    {
        rb2D.velocity = new Vector2(bulletSpeed, bulletUp);
    }
    private void OnTriggerEnter2D(Collider2D bulletCol) 
    {
        if(bulletCol.CompareTag("Enemy"))
        {
            Destroy(gameObject, 0.1f);
        }
    }
    void LockSideSpawn()
    {
        // Checked in order left, right, up, down; if no flag is set, the inspector values stay.
        if(PlayerAScript.faceLeft)
        {
            bulletSpeed = -20;
            bulletUp = 0;
        }
        else if(PlayerAScript.faceRight)
        {
            bulletSpeed = 20;
            bulletUp = 0;
        }
        else if(PlayerAScript.faceUp)
        {
            bulletSpeed = 0;
            bulletUp = 20;
        }
        else if(PlayerAScript.faceDown)
        {
            bulletSpeed = 0;
            bulletUp = -20;
        }
    }
}
