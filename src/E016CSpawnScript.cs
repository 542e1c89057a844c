/*
 * Creates one enemy from E016Prefab at SpawnE016 once the player comes within rangeClose while
 * PlayerScript.ToEvent is 0, then removes this spawner after 0.1 s.
 */
using UnityEngine;

public class E016CSpawnScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public float playerPos;
    public float rangeClose = 3f;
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
        if (playerPos < rangeClose && PlayerScript.ToEvent == 0 && CanSpawn == 0)
        {
            Instantiate(E016Prefab, SpawnE016.position, SpawnE016.rotation);
            // Setting the flag stops repeated spawns while FixedUpdate keeps running during the
            // 0.1 s before destruction.
            CanSpawn = 1f;
            Destroy(gameObject, .1f);
        }
        if (playerPos > rangeClose)
        {
            CanSpawn = 0;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeClose);
    }
}
