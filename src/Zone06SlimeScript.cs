/*
 * Plays a zone sound when an object tagged Player enters the trigger, with a 2 s lockout held in a
 * static flag. That flag belongs to this class alone, apart from Zone06Script's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Zone06SlimeScript : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip ZoneSound;

    public static float ZoneSoundfloat;

    // Start is called before the first frame update
    void Start()
    {
        // Each instance's Start resets the shared flag, so an instance that starts later can end
        // another's cooldown early.
        ZoneSoundfloat = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnZoneSound()
    {

        audioSource.clip = ZoneSound;

        audioSource.Play();

        StartCoroutine(ZoneSoundCooldown());
    }

    IEnumerator ZoneSoundCooldown()
    {

        yield return new WaitForSeconds(2f);

        ZoneSoundfloat = 0f;
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {


        if (coll.CompareTag("Player") && ZoneSoundfloat == 0)
        {
            OnZoneSound();

            ZoneSoundfloat = 1f;
        }

    }
}
