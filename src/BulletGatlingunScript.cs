/*
 * Fires a bullet at 25 units per second in the direction given by PlayerBScript's facing flags at
 * spawn, and turns it 90 or 270 degrees about z for up and down shots. It lives two seconds, and
 * is removed 0.1 seconds after an Enemy trigger, at once on a Fence, and 0.2 seconds after a
 * FenceForBullet only while Stage0Script.Dialogue is below 2.
 */
using UnityEngine;

public class BulletGatlingunScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public float bulletSpeed;
    public float bulletUp;
    private static bool faceLeft, faceRight, faceUp, faceDown;
    public AudioSource audioSource;
    public AudioClip bulletGatlingun;

    void Start()
    {
        audioSource.clip=bulletGatlingun;
        audioSource.Play();
        Destroy(gameObject, 2f);
        LockSideSpawn();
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
        if(bulletCol.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }
        if(bulletCol.CompareTag("FenceForBullet"))
        {
            // From Dialogue 2 on, the bullet passes through FenceForBullet and runs to its
            // two-second lifetime unless something else stops it.
            if(Stage0Script.Dialogue<2)
            {
                Destroy(gameObject, 0.2f);
            }
        }
    }
    private void OnTriggerStay2D(Collider2D bulletCol) 
    {
        if(bulletCol.CompareTag("Fence"))
        {
        }
    }
    void LockSideSpawn()
    {
        // Checked in order left, right, up, down; if no flag is set, the inspector values and
        // rotation stay.
        if(PlayerBScript.faceLeft)
        {
            bulletSpeed = -25;
            bulletUp = 0;
        }
        else if(PlayerBScript.faceRight)
        {
            bulletSpeed = 25;
            bulletUp = 0;
        }
        else if(PlayerBScript.faceUp)
        {
            bulletSpeed = 0;
            bulletUp = 25;
            transform.eulerAngles = new Vector3(1 , 1 , 90);
        }
        else if(PlayerBScript.faceDown)
        {
            bulletSpeed = 0;
            bulletUp = -25;
            transform.eulerAngles = new Vector3(1 , 1 , 270);
        }
    }
}
