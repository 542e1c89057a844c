/*
 * Moves a grenade at a fixed 9 units per second in the direction given by PlayerCScript's static
 * facing flags at spawn, checked in the order left, right, up, then down. It plays its clip on
 * start and lives 1.5 s, or 0.1 s after touching an Enemy, which also spawns a splash.
 */
using UnityEngine;

public class GrenadeScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    //---------------------------------
    public AudioSource audioSource;
    public AudioClip bulletSound;
    public float bulletSpeed;
    public float bulletUp;
    private static bool faceLeft;
    private static bool faceRight;
    private static bool faceUp;
    private static bool faceDown;
    public GameObject SplashPrefab;
    public Transform spawnSplash;
    void Start()
    {
        Destroy(this.gameObject, 1.5f);
        LockSideSpawn();
        audioSource.clip = bulletSound;
        audioSource.Play();
    }

    void FixedUpdate()
    {
        // Velocity is reassigned every physics step, so outside forces do not keep changing its
        // course. If no facing flag was set, it uses the inspector values.
        rb2D.velocity = new Vector2(bulletSpeed, bulletUp);
    }
    private void OnTriggerEnter2D(Collider2D bulletCol)
    {
        if (bulletCol.CompareTag("Enemy") )
        {
            Destroy(this.gameObject, 0.1f);
            Splash();
        }
    }
    void LockSideSpawn()
    {
        if (PlayerCScript.faceLeft == true)
        {
            bulletSpeed = -9;
            bulletUp = 0;
        }
        else if (PlayerCScript.faceRight == true)
        {
            bulletSpeed = 9;
            bulletUp = 0;
        }
        else if (PlayerCScript.faceUp == true)
        {
            bulletSpeed = 0;
            bulletUp = 9;
        }
        else if (PlayerCScript.faceDown == true)
        {
            bulletSpeed = 0;
            bulletUp = -9;
        }
    }
    void Splash()
    {
        Instantiate(SplashPrefab, spawnSplash.position, spawnSplash.rotation);
    }
}
