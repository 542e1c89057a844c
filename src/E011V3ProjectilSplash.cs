using UnityEngine;

public class E011V3ProjectilSplash : MonoBehaviour
{
    public GameObject ProjectilSplash;
    public Transform SpawnSplash;
    Transform colPos;
    public float CanSpawn;
    // Start is called before the first frame update
    void Start()
    {
        // Destroy and the Invoke share the same 0.5 second delay, so whether the timed Splash
        // still runs depends on which the engine handles first that frame.
        Destroy(gameObject, 0.5f);
        Invoke("Splash", 0.5f);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Splash()
    {
        Instantiate(ProjectilSplash, SpawnSplash.position, SpawnSplash.rotation);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // CanSpawn must be set to 1 in the Inspector for a player hit to splash; setting it to 2
        // afterwards limits this to one splash per projectile.
        if(col.CompareTag("Player") == true && CanSpawn == 1)
        {
            Splash();
            CanSpawn = 2;
        }
    }

}
