/*
 * Flies toward a point just below where the player stood at spawn. It is destroyed on touching the
 * player or after 3.5 seconds.
 */
using UnityEngine;

public class ProjectilBBossBScript : MonoBehaviour
{
    Transform player;
    public float speed = 1f;
    Vector2 Objetive; 
    public static bool faceLeft;
    void Start()
    {
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // This point is computed once, so the projectile does not follow the player and stops when
        // it gets there. With a 0.02 frame time it lies 0.06 below the player.
        Objetive = new Vector2(player.position.x, player.position.y - (3 * speed * Time.deltaTime));
        Destroy(gameObject,3.5f);
    }
  
    void FixedUpdate()
    {
        gameObject.transform.position = Vector2.MoveTowards(gameObject.transform.position, Objetive, speed * Time.deltaTime);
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
    }
}
