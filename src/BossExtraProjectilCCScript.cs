/*
 * Flies a boss projectile toward where the "TargetC" object stood at spawn, and spawns ZonePrefab
 * at ZoneSpawn either on touching the player or after one second.
 */
using UnityEngine;

public class BossExtraProjectilCCScript : MonoBehaviour
{
    public BoxCollider2D colaider;
    public Animator animator;

    public float speed = 6f;
    public Rigidbody2D rb2D;
    private Vector2 Objetive;
    private Transform Target;

    public GameObject ZonePrefab;
    public Transform ZoneSpawn;
    void Start()
    {
        Target=GameObject.FindGameObjectWithTag("TargetC").transform;
        // Captured once, so the shot does not follow the target's later movement.
        Objetive=new Vector2(Target.position.x, Target.position.y);
        Destroy(gameObject, 1.1f);
        Invoke("SplashBullet", 1f);
    }
    void FixedUpdate()
    {
       transform.position=Vector2.MoveTowards(transform.position, Objetive,speed * Time.deltaTime);
    }
    private void OnTriggerEnter2D(Collider2D coll) {
        if(coll.CompareTag("Player"))
        {
            // Destroy waits until the end of the frame, so the splash below still spawns.
            Destroy(gameObject);
            SplashBullet();
        }
    }
    void SplashBullet()
    {
        Instantiate(ZonePrefab, ZoneSpawn.position, ZoneSpawn.rotation);
    }
}
