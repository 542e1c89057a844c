/*
 * Places an OrbeExpPrefab at a randomly chosen SpawnOrbeExp transform, then blocks spawning for 20
 * s. The static CanSpawn makes every instance share that wait.
 */
using UnityEngine;
using System.Collections;
public class ExpZoneA3Script : MonoBehaviour
{
    public GameObject OrbeExpPrefab;
    public Transform[] SpawnOrbeExp;
    public int i;
    public float[] RandomSpawn;
    public static float CanSpawn;
    public float CanSpawnfloat;
    void Start()
    {
        CanSpawn = 0;
    }
    void FixedUpdate()
    {
        CanSpawnfloat = CanSpawn;
        if (CanSpawn == 0)
        {
            SpawnOrbeExpVoid();
            StartCoroutine(CanSpawnCooldown());
        }
    }

    void SpawnOrbeExpVoid()
    {
        // The index range comes from RandomSpawn.Length, which therefore must be no larger than
        // SpawnOrbeExp.Length.
        int random = Random.Range(0, RandomSpawn.Length);
        Instantiate(OrbeExpPrefab, SpawnOrbeExp[random].position, SpawnOrbeExp[random].rotation);
    }
    IEnumerator CanSpawnCooldown()
    {
        CanSpawn = 1;
        yield return new WaitForSeconds(20f);
        CanSpawn = 0;
    }
}
