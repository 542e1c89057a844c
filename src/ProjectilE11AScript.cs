/*
 * Sends a shot toward a point just below where the player stood at spawn and removes it on
 * touching a Player or Fence tag, or after 3.5 s.
 */
using UnityEngine;

public class ProjectilE11AScript : MonoBehaviour
{
    public float speed = 5f;
    Transform player;
    Vector2 Objetive;
    public static bool faceLeft;

    void Start()
    {
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Start uses that frame's deltaTime: with speed 5 and a 0.02 s frame the target sits 0.3
        // units below the player, where MoveTowards halts.
        Objetive = new Vector2(player.position.x, player.position.y - 3 * speed * Time.deltaTime);

        Destroy(gameObject, 3.5f);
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
        if (col.CompareTag("Fence"))
        {
            Destroy(gameObject);

        }
    }

    void LockSide()
    {
        // faceLeft is static, so every instance sees the facing copied by the latest shot.
        if (Enemy11AScript.faceLeft == true)
        {
            faceLeft = true;
        }
        if (Enemy11AScript.faceLeft == false)
        {
            faceLeft = false;
        }
    }
}
