/*
 * Plays ZoneSound when an object tagged Player enters this trigger, at most once per 2 s across
 * every plant of this class, since the gate flag is static. If PlayerScript.OnHG is 0, it also
 * sets PlayerScript.cgType to 22.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class ZoneTPlantScript : MonoBehaviour
{

    public AudioSource audioSource;
    public AudioClip ZoneSound;
    public static float ZoneSoundfloat = 0;

    // Start is called before the first frame update
    void Start()
    {
        // Each instance resets the shared flag to 0 when it starts.
        ZoneSoundfloat = 0;
    }

    void Update()
    {

    }

    public void OnZoneSound()
    {
        audioSource.clip = ZoneSound;
        audioSource.Play();
        StartCoroutine(ZoneSoundCooldown());
    }

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Player") && ZoneSoundfloat == 0f)
        {
            OnZoneSound();
            ZoneSoundfloat = 1f;

        }

        if (coll.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 22;
        }
    }

    IEnumerator ZoneSoundCooldown()
    {
        // Clears the shared gate 2 s after the sound starts.
        yield return new WaitForSeconds(2f);
        ZoneSoundfloat = 0;
    }
}
