/*
 * Plays a gate-closed sound whenever the player is within rangeZone of this object, replaying
 * about once per second while the player stays close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomAScript : MonoBehaviour
{
    public float rangeZone = 2.3f;
    public Animator animator;
    Transform player;
    float playerPos;

    public AudioSource audioSource;
    public AudioClip gateClosed;
    public AudioClip gateOpened;
    public static float openSound;
    /// <summary>
    /// Static, so every instance of this class shares one cooldown; one gate's sound holds the rest
    /// silent for that second.
    /// </summary>
    public static float closeSound;




    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }


    void FixedUpdate()
    {
        
        playerPos = Vector2.Distance(player.position, transform.position);
        // Strict comparison: with the default 2.3, distance 2.0 plays the sound but exactly 2.3
        // does not.
        if (playerPos < rangeZone && closeSound == 0)
        {
            audioSource.clip = gateClosed;
            audioSource.Play();
            closeSound = 1;
            StartCoroutine(SoundCooldown());
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeZone);
    }

    IEnumerator SoundCooldown()
    {
        yield return new WaitForSeconds(1);
        closeSound = 0;
    }
}
