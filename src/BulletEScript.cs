/*
 * Fires a player bullet at 15 units per second in the direction given by PlayerAScript's static
 * facing flags at spawn, and plays its sound. It lives two seconds, or 0.1 seconds after it enters
 * an Enemy-tagged trigger.
 */
using UnityEngine;

public class BulletEScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed;
    public float bulletUp;
    private static bool faceLeft, faceRight, faceUp, faceDown;
    public AudioSource audioSource;
    public AudioClip bulletE;
    void Start()
    {
        audioSource.clip=bulletE;
        audioSource.Play();
        Destroy(gameObject, 2f);
        LockSideSpawn();
    }

    void FixedUpdate()
    {
        // Set on every physics step, so the speed stays constant.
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
            bulletSpeed = -15;
            bulletUp = 0;
        }
        else if(PlayerAScript.faceRight)
        {
            bulletSpeed = 15;
            bulletUp = 0;
        }
        else if(PlayerAScript.faceUp)
        {
            bulletSpeed = 0;
            bulletUp = 15;
        }
        else if(PlayerAScript.faceDown)
        {
            bulletSpeed = 0;
            bulletUp = -15;
        }
    }
}
