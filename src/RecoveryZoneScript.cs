/*
 * Plays a recovery sound when the Player enters this trigger, then blocks replays for three
 * seconds through a cooldown flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecoveryZoneScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public AudioSource audioSource;
    public AudioClip soundRecovery;
    /// <summary>
    /// Static, so one zone's sound silences every zone; each zone's Start resets it to 0.
    /// </summary>
    static float soundOnCooldown;

    void Start()
    {
        soundOnCooldown = 0;
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player" ) && soundOnCooldown == 0)
        {
            SoundR();
            soundOnCooldown = 1;
        }
    }
    void SoundR()
    {
            audioSource.clip = soundRecovery;
            audioSource.Play();
        // The coroutine waits before clearing, so the flag set to 1 right after this call holds
        // for the full 3 s.
        StartCoroutine(soundCooldown());

    }

    IEnumerator soundCooldown()
    {
        yield return new WaitForSeconds(3);
        soundOnCooldown = 0;

    }

}
