/*
 * Flies at 5 units per second toward a point just below where the player stood at spawn. It is
 * destroyed on hitting the player or a Fence, or after 1.5 seconds. LockSide first copies
 * E02CScript's facing into a shared static.
 */
using UnityEngine;

public class ProjectilE02CScript : MonoBehaviour
{
    Transform player;
    public float speed = 5f;
    Vector2 Objetive;
    public static bool faceLeft;

    void Start()
    {
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Fixed at spawn. At speed 5 and a 0.02 frame time the point is 0.3 below the player.
        Objetive = new Vector2(player.position.x, player.position.y - (3 * speed * Time.deltaTime));
        Destroy(gameObject,1.5f);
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
        if (col.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }
    }
     void LockSide() 
     {
        if(E02CScript.faceLeft == true)
        {
           faceLeft = true;
        }
        if(E02CScript.faceLeft == false)
        {
            faceLeft = false;
            speed = 5f;
        }
    }
}
