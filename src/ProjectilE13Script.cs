/*
 * Sends a shot toward a point just below where the player stood at spawn and removes it on
 * touching a Player tag or after 3 s.
 */
using UnityEngine;

public class ProjectilE13Script : MonoBehaviour
{
    public float speed = 3f;
    Transform player;
    Vector2 Objetive;
    public static bool faceLeft;

    void Start()
    {
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Start uses that frame's deltaTime: with speed 3 and a 0.02 s frame the target sits 0.18
        // units below the player, where MoveTowards halts.
        Objetive = new Vector2(player.position.x, player.position.y - 3 * speed * Time.deltaTime);
        Destroy(gameObject, 3f);
    }


    void FixedUpdate()
    {

        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
    }

    void LockSide()
    {
        if (Enemy13Script.faceLeft == true)
        {
            faceLeft = true;
        }
        if (Enemy13Script.faceLeft == false)
        {
            faceLeft = false;
            // Runs before the target is set, so when Enemy13Script faces right an inspector speed
            // is replaced by 3 for offset and movement.
            speed = 3f;
        }
    }
}
