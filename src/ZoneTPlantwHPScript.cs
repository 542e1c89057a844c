/*
 * A plant that plays ZoneSound on Player contact, with a static 2 s cooldown, and sets
 * PlayerScript.cgType to 22 when PlayerScript.OnHG is 0. Objects tagged BulletE hurt it: each
 * accepted hit lowers EnemyActualHP by one, destroys the plant 0.1 s after HP reaches 0, and
 * starts ChangeColorIdle, which blocks further hits for 3.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneTPlantwHPScript : MonoBehaviour
{

    public SpriteRenderer spriteRenderer;

    public AudioSource audioSource;
    public AudioClip ZoneSound;
    /// <summary>
    /// Static, so the sound cooldown is shared by every plant of this class.
    /// </summary>
    public static float ZoneSoundfloat = 0;

    public float EnemyActualHP;
    public float EnemyMaxHP = 3f;

    /// <summary>
    /// Per plant, so a hit on one plant blocks hits on that plant only, not on the other plants of
    /// this class, until its recovery ends.
    /// </summary>
    private bool EnemyZoneOnKnockBack = false;

    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject EnemyDefeatParticles;
    public GameObject HitParticles;

    // Start is called before the first frame update
    void Start()
    {
        ZoneSoundfloat = 0;
        EnemyActualHP = EnemyMaxHP;
        EnemyZoneOnKnockBack = false;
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

    void EnemyZoneDefeat()
    {
        Destroy(gameObject, 0.1f);
    }

    void EnemyZoneDownHP()
    {
        EnemyActualHP--;
    }

    void EnemyZoneCheckHP()
    {
        if (EnemyActualHP <= 0)
        {
            EnemyZoneDefeat();

        }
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

        // With EnemyMaxHP 3, hits land at 0, 3.5 and 7 s at the earliest. The third hit brings HP
        // to 0, and Destroy ends this coroutine along with the object.
        if (coll.tag == "BulletE" && !EnemyZoneOnKnockBack)
        {
            EnemyZoneDownHP();
            EnemyZoneCheckHP();
            StartCoroutine(ChangeColorIdle());
        }
    }

    IEnumerator ZoneSoundCooldown()
    {
        yield return new WaitForSeconds(2f);
        ZoneSoundfloat = 0;
    }

    IEnumerator ChangeColorIdle()
    {
        EnemyZoneOnKnockBack = true;
        // The sprite is translucent, at about 0.29 alpha, for 1.5 s. It is then opaque for 2 s
        // while hits are still ignored.
        Color c = new Color(1, 1, 1, 0.29411766f);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(1.5f);
        Color d = new Color(1, 1, 1, 1);
        spriteRenderer.color = d;
        yield return new WaitForSeconds(2f);
        EnemyZoneOnKnockBack = false;

    }
}
