/*
 * On the first physics step that the player is within rangeClose while PlayerScript.ToEvent is 0,
 * spawns one E016 prefab at SpawnE016 and destroys this spawner 0.1 s later.
 */
using UnityEngine;

public class E016HSpawnScript : MonoBehaviour
{
    public float rangeClose = 3f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public float playerPos;
    public float CanSpawn;
    
    public Transform SpawnE016;
    public GameObject E016Prefab;


    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        CanSpawn = 0;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);
        if (playerPos < rangeClose)
        {
            if (PlayerScript.ToEvent == 0)
            {
                if (CanSpawn == 0)
                {
                    Instantiate(E016Prefab, SpawnE016.position, SpawnE016.rotation);
                    // Setting CanSpawn to 1 stops repeat spawns during the remaining 0.1 s before
                    // destruction; moving out of range resets it to 0.
                    CanSpawn = 1;
                    Destroy(gameObject, 0.1f);
                }
            }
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
