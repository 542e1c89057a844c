/*
 * Plays a sound and sends a shot toward the point the player stood on at spawn; the target is
 * fixed in Start, FixedUpdate moves 2.5 units per second toward it, and MoveTowards stops there
 * without overshooting. The shot is removed on touching a Player-tagged collider or after 1 s, so
 * it travels at most 2.5 units.
 */
using UnityEngine;

public class ProjectilE10AScript : MonoBehaviour
{
    public Rigidbody2D rb2D;
    public BoxCollider2D Colaider;
    public float speed = 2.5f;
    Transform player;
    Vector2 Objetive;
    public static bool faceLeft;
    public AudioSource audioSource;
    public AudioClip soundBullet;

    void Start()
    {
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);

        audioSource.clip = soundBullet;
        audioSource.Play();

        Destroy(gameObject, 1f);
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    void LockSide()
    {
        // faceLeft is static, so each new shot overwrites it for every instance with
        // Enemy10AScript's current value.
        if (Enemy10AScript.faceLeft == true)
        {
            faceLeft = true;
        }
        if(Enemy10AScript.faceLeft == false)
        {
            faceLeft = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }

  
}
