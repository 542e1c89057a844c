/*
 * When the player enters the trigger, one ProjectilPrefab is spawned at SpawnProjectil's position
 * and rotation. Further spawns are then blocked for one second through the static CanSpawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MushromA1Script : MonoBehaviour
{
    public BoxCollider2D Colaider;
    /// <summary>
    /// Static, so one spawn from any object carrying this script blocks all of them until the
    /// cooldown ends.
    /// </summary>
    public static float CanSpawn;
    public float CannSpawnfloat;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    void Start()
    {
        CanSpawn = 0;
    }
    void Update()
    {
        CannSpawnfloat = CanSpawn;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && CanSpawn == 0)
        {
            SpawnProjectilVoid();
            CanSpawn = 1;
            StartCoroutine(ProjectilCooldown());
        }
    }
    void SpawnProjectilVoid()
    {
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
    }
    IEnumerator ProjectilCooldown()
    {
        yield return new WaitForSeconds(1f);
        CanSpawn = 0;
    }
}
