/*
 * Flies toward the TargetA object's position, read once at spawn. It spawns ZonePrefab at
 * ZoneSpawn after 1 s through Invoke, or at once on touching the Player, and is destroyed at 1.1
 * s, so the timed splash fires first.
 */
using UnityEngine;

public class BossExtraProjectilCAScript : MonoBehaviour
{
    
    public float speed = 6f;
    
    public BoxCollider2D colaider;

    public Animator animator;

    public Rigidbody2D rb2D;

    private Vector2 Objetive;
    private Transform Target;
    public GameObject ZonePrefab;
    public Transform ZoneSpawn;

    // Start is called before the first frame update
    void Start()
    {
        Target = GameObject.FindGameObjectWithTag("TargetA").transform;
        Objetive = new Vector2(Target.position.x, Target.position.y);

        Destroy(gameObject, 1.1f);
        
        Invoke("SplashBullet", 1f);
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
    
    void OnTriggerEnter2D(Collider2D coll)
    {

        if (coll.CompareTag("Player"))
        {
            // Destroy only takes effect at the end of the frame, so the SplashBullet call below
            // still runs.
            Destroy(gameObject);
            SplashBullet();
            
        }
    }

    void SplashBullet()
    {
        Instantiate(ZonePrefab, ZoneSpawn.position, ZoneSpawn.rotation);
    }
    
}
