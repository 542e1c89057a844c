/*
 * Flies toward where the Player stood at spawn and is destroyed after 1.5 seconds. Hitting the
 * Player first spawns a splash prefab, while hitting a Fence removes the shot without one.
 */
using UnityEngine;

public class BossBV2ProjectilScript : MonoBehaviour
{
    public float speed = 6f;
    private Transform player;
    private Vector2 Objetive;
    public GameObject SplashPrefab;
    public Transform SpawnSplash;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Objetive = new Vector2(player.position.x, player.position.y);

        Destroy(gameObject, 1.5f);
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            // The splash takes the SpawnSplash transform's position and rotation at the moment of
            // impact.
            SpawnSplashVoid();
            Destroy(gameObject);
        }
        if (col.CompareTag("Fence"))
        {
            Destroy(gameObject);
        }
    }

    void SpawnSplashVoid()
    {
        Instantiate(SplashPrefab, SpawnSplash.position, SpawnSplash.rotation);
    }
}
