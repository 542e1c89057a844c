/*
 * Moves a boss slime projectile straight up at 5 units per second for two seconds, then down at
 * the same rate. At 4.1 seconds it spawns SplashPrefab at SpawnSplash, and it removes itself at
 * 4.2 seconds.
 */
using UnityEngine;

public class BossSlimeProjectilBScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public Rigidbody2D rb2D;
    public AudioSource audioSource;
    public AudioClip ProjectilSound;
    private Vector2 ObjetiveA;
    private Transform player;
    private float speed=5f;
    /// <summary>
    /// Per instance, so each projectile tracks its own direction.
    /// </summary>
    private float SpeedDirection;
    public GameObject SplashPrefab;
    public Transform SpawnSplash;
    
    void Start()
    {   
        player=GameObject.FindGameObjectWithTag("Player").transform;
        speed=5f;
        SpeedDirection=0f;
        Invoke("ChangeSpeed", 2f);
        Invoke("OnFloorSpeed", 4.1f);
        Destroy(gameObject, 4.2f);
    }
    void FixedUpdate()
    {
       // The target is rebuilt 9 units above on every step, so it is never reached. With speed 5
       // and a 0.02 s step the shot rises 0.1 units per step, and a negative speed moves it away
       // from the target, that is, down.
       Vector2 Right=new Vector2 (transform.position.x, transform.position.y+9);
       transform.position=Vector2.MoveTowards(transform.position, Right, speed*Time.deltaTime);
       ChangeObjetive();
    }
    private void ChangeObjetive()
    {
        if(SpeedDirection==1)
        {
            speed=-5;
        }
    }
    void ChangeSpeed()
    {
        SpeedDirection=1;
    }
    void OnFloorSpeed()
    {
        // Overwritten with -5 on the next step while the flag stays 1.
        speed=0;
        Instantiate(SplashPrefab, SpawnSplash.position, SpawnSplash.rotation);
    }
    void DestroySplash()
    {
        Destroy(gameObject, 0.1f);
    }
}
