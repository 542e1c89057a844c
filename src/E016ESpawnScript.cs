/*
 * Spawns one E016Prefab at SpawnE016 when the player first comes within rangeClose while
 * PlayerScript.ToEvent is 0, then removes itself after 0.1 s.
 */
using UnityEngine;

public class E016ESpawnScript : MonoBehaviour
{
    private Transform player;

    public float rangeClose = 3;

    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;

    public float playerPos;

    public float CanSpawn;

    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();

        player = GameObject.FindGameObjectWithTag("Player").transform;

        CanSpawn = 0;
    }
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);

        if(playerPos < rangeClose && PlayerScript.ToEvent == 0 && CanSpawn == 0)
        {
            Instantiate(E016Prefab, SpawnE016.position, SpawnE016.rotation);
            // CanSpawn keeps the next few ticks from spawning again before the Destroy lands;
            // leaving the range sets it back to 0.
            CanSpawn = 1;
            Destroy(gameObject,0.1f);
        }

        if(playerPos > rangeClose)
        {
            CanSpawn = 0;
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeClose);
    }
    public Transform SpawnE016;
    public GameObject E016Prefab;
}
