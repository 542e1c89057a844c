/*
 * Spawns one ProjectilRightPrefab at spawnProjectil's pose 0.1 s after appearing, then removes
 * this object at 0.3 s.
 */
using UnityEngine;

public class ProjectilE08Script : MonoBehaviour
{
    public GameObject ProjectilRightPrefab;
    public Transform spawnProjectil;

    void Start()
    {
        // Invoke looks the method up by this string, so renaming SpawnProjectilRight needs the
        // string changed too.
        Invoke("SpawnProjectilRight", 0.1f);
        Destroy(gameObject, 0.3f);
    }

    void FixedUpdate()
    {
        
    }

    void SpawnProjectilRight()
    {
        Instantiate(ProjectilRightPrefab, spawnProjectil.position, spawnProjectil.rotation);
    }
}
