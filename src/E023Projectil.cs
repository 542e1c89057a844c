/*
 * Flies at speed, 6.5 units per second, toward the point where the player stood at spawn rather
 * than the player's later position, and stays there. It is destroyed after 1 s or on touching an
 * object tagged Player or Fence.
 */
using UnityEngine;

public class E023Projectil : MonoBehaviour
{
    //Componentes
    private Transform player;
    private Vector2 Objetive;

    public float speed = 6.5f;

    // Start is called before the first frame update
    void Start()
    {   
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);

        Destroy(gameObject, 1f);
    }

    void FixedUpdate()
    {   
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            Destroy(gameObject);
        }
        if(col.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }
    }

    
}
