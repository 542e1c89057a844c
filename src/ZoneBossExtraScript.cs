/*
 * Plays ZoneSound when a Player-tagged collider enters the trigger, then blocks replays for 2
 * seconds through the static ZoneSoundfloat, which all instances share and each Start resets to 0.
 * Each Player entry while PlayerScript.OnHG is 0 also sets PlayerScript.cgType to 27.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBossExtraScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip ZoneSound;
    public static float ZoneSoundfloat;

    void Start()
    {
        ZoneSoundfloat = 0f;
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

        if(coll.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 27f;
        }
    }

    private IEnumerator ZoneSoundCooldown()
    {
        yield return new WaitForSeconds(2f);
        ZoneSoundfloat = 0f;
    }
}
