/*
 * Fires a diagonal player bullet whose velocity comes from PlayerAScript's static facing flags at
 * spawn, for example (6, -7) when facing right, about 9.2 units per second. It is removed after
 * one second, or 0.1 seconds after it hits an Enemy trigger.
 */
using UnityEngine;

public class BulletD3Script : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed;
    public float bulletUp;
    private static bool faceLeft, faceRight, faceUp, faceDown;
    public AudioSource audioSource;
    public AudioClip bulletD;
    void Start()
    {
        audioSource.clip=bulletD;
        audioSource.Play();
        Destroy(gameObject, 1f);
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
            bulletSpeed = -6;
            bulletUp = -7;
        }
        else if(PlayerAScript.faceRight)
        {
            bulletSpeed = 6;
            bulletUp = -7;
        }
        else if(PlayerAScript.faceUp)
        {
            bulletSpeed = 7;
            bulletUp = 6;
        }
        else if(PlayerAScript.faceDown)
        {
            bulletSpeed = 7;
            bulletUp = -6;
        }
    }
}
