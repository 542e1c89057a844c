/*
 * Flies toward a point just below where the player stood at spawn and is destroyed on hitting the
 * player or a Fence, or after 3 seconds. LockSide first copies Enemy02BScript's facing into a
 * static shared by all instances.
 */
using UnityEngine;

public class ProjectilE02BScript : MonoBehaviour
{
    Transform player;
    public float speed = 3f;
    Vector2 Objetive;
    public static bool faceLeft;

    void Start()
    {
        // Runs before the target is computed, so any speed it sets is the one used in the offset.
        LockSide();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // At speed 3 and a 0.02 frame time this is 0.18 below the player.
        Objetive = new Vector2(player.position.x, player.position.y - (3 * speed * Time.deltaTime));
        Destroy(gameObject,3f);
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
        if(Enemy02BScript.faceLeft == true)
        {
           faceLeft = true;
        }
        if(Enemy02BScript.faceLeft == false)
        {
            faceLeft = false;
            speed = 3f;
        }
    }
}
