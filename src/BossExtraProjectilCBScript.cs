/*
 * Does the same as the TargetA shot but aims at the object tagged TargetB, taken once at spawn.
 * The zone spawns after 1 s or on touching the Player, just before the 1.1 s destroy.
 */
using UnityEngine;

public class BossExtraProjectilCBScript : MonoBehaviour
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
        Target = GameObject.FindGameObjectWithTag("TargetB").transform;
        Objetive = new Vector2(Target.position.x, Target.position.y);

        Destroy(gameObject, 1.1f);
        
        Invoke("SplashBullet", 1f);
    }

    void FixedUpdate()
    {
        // Moves by setting the Rigidbody2D position, starting from the transform's current
        // position, so each step covers at most speed × fixed step, e.g. 0.12 units.
        rb2D.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
    
    void OnTriggerEnter2D(Collider2D coll)
    {

        if (coll.CompareTag("Player"))
        {
            Destroy(gameObject);
            SplashBullet();
            
        }
    }

    void SplashBullet()
    {
        Instantiate(ZonePrefab, ZoneSpawn.position, ZoneSpawn.rotation);
    }
    
}
