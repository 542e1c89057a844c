/*
 * Spawns one enemy from E016Prefab at SpawnE016 on the first physics step in which the player is
 * closer than rangeClose while PlayerScript.ToEvent is 0, then destroys this spawner 0.1 s later.
 */
using UnityEngine;

public class E016BSpawnScript : MonoBehaviour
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
            // The flag blocks more spawns during the 0.1 s before destruction, when FixedUpdate
            // can still run several times.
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
