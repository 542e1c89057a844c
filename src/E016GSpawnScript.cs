/*
 * Creates one instance of E016Prefab at SpawnE016 once the player is within rangeClose and
 * PlayerScript.ToEvent is 0, then destroys the spawner after 0.1 s. CanSpawn stops repeat spawns
 * while the player stays in range, and it is cleared once the player is farther than rangeClose.
 */
using UnityEngine;

public class E016GSpawnScript : MonoBehaviour
{  
    Transform player;   
    public SpriteRenderer spriteRenderer;   
    public Animator animator;
    public Rigidbody2D rb2D;    
    public float playerPos;
    public float CanSpawn;
    
    public float rangeClose = 3f;
   

    public Transform SpawnE016;
    
    public GameObject E016Prefab;


    void Start()
    {        
        rb2D = GetComponent<Rigidbody2D>();       
        player = GameObject.FindGameObjectWithTag("Player").transform;
        CanSpawn = 0;
    }

    private void FixedUpdate()
    {                
        playerPos = Vector2.Distance(player.position, transform.position);

        // Measured from the spawner's transform. A distance exactly equal to rangeClose neither
        // spawns nor resets.
        if (playerPos < rangeClose && PlayerScript.ToEvent == 0 && CanSpawn == 0)
        {
            Instantiate(E016Prefab, SpawnE016.position, SpawnE016.rotation);
            // Raised immediately so the remaining steps before destruction spawn nothing more.
            CanSpawn = 1;
            Destroy(gameObject, 0.1f);
        }

        if (playerPos > rangeClose)
        {
            CanSpawn = 0;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;        
        Gizmos.DrawWireSphere(transform.position, rangeClose);
    }
}
