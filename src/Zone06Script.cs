/*
 * Plays a zone sound when an object tagged Player enters this trigger, then blocks replays for 2 s
 * through a static flag shared by all Zone06Script instances. The same entry, while
 * PlayerScript.OnHG is 0, sets PlayerScript.cgType to 26 even during the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Zone06Script : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip ZoneSound;

    public static float ZoneSoundfloat;

    // Start is called before the first frame update
    void Start()
    {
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

            // The flag is set after the cooldown starts, which is harmless because the coroutine
            // clears it only after its 2 s wait.
            ZoneSoundfloat = 1f;
        }

        if (coll.tag == "Player" && PlayerScript.OnHG == 0f)
        {

            PlayerScript.cgType = 26f;

        }
        
    }
}
