/*
 * Runs a ranged enemy with a fixed MaxHP that shoots Enemy03BulletPrefab while the player is
 * within rangeShoot. It takes damage from five bullet tags, each with its own DownHP variant whose
 * loss steps up with PlayerScript.PlayerLevel. CheckHP then schedules EnemyDefeat 0.1 s later once
 * health is 0 or less. A hit also sets EnemyOnKnockBack, which OutOfKnockBack clears after 1 s
 * while ChangeColorEnemy fades the sprite for the same second, so the enemy takes at most one hit
 * per second. Touching the player sets PlayerScript.cgType to 3 when PlayerScript.OnHG is 0.
 */
using System.Collections;
using UnityEngine;

public class Enemy03BScript : MonoBehaviour
{
    public float rangeClose = 1.0f;
    public float rangeShoot = 3.0f;
    public float rangeAttack = 5.0f;

    /// <summary>
    /// Fixed, not scaled by level. At level 20 a single BulletD hit removes 15 and defeats it at
    /// once.
    /// </summary>
    public float MaxHP = 12;
    public Collider2D colaider;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public float playerPos;
    /// <summary>
    /// Assigned in the Inspector and read every fixed step, so it must be set.
    /// </summary>
    public Transform player;
    public float actualHP;
    /// <summary>
    /// OnAttack, OnRange and the knockback flag belong to each enemy, so one enemy's cooldown does
    /// not block the others.
    /// </summary>
    public bool OnRange;
    public bool OnAttack;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public Transform ProjectilSpawn;
    public GameObject Enemy03BulletPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Cycled 0, 1, 2 by RandomizeDrop's timers. The orb drops only if it is 2 at defeat.
    /// </summary>
    int i = 0;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {

        // Layer collision settings are scene-wide, not per object.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
    }

    void FixedUpdate()
    {

        playerPos = Vector2.Distance(player.position, transform.position);

        // Strict less-than. OnAttack stays true 2.5 s per shot, so at most one bullet per 2.5 s.
        if (playerPos < rangeShoot && OnAttack == false && PlayerScript.ToEvent == 0)
        {
            Attack();
        }

        // Starts a new RandomizeDrop every step. A run that finds i not 0 exits immediately.
        StartCoroutine(RandomizeDrop());
    }

    void Attack()
    {
        OnAttack = true;
        Instantiate(Enemy03BulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }

    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// A collider has one tag, so at most one of these branches runs. The bullet branches differ
    /// only in which DownHP variant they call.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                // Particles appear at PointImpact, not at the bullet's position.
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                // Must set EnemyOnKnockBack before OutOfKnockBack starts, because that coroutine
                // checks the flag at once and does nothing if it is false.
                EnemyKnocbak();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                EnemyKnocbak();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                EnemyKnocbak();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                EnemyKnocbak();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Player")
        {
            // Not gated by knockback, so contact with the player applies even during hit immunity.
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 3;
            }
        }
    }

    /// <summary>
    /// Loss per Bullet hit is 1 below level 15, 2 for levels 15–19 and 3 from level 20. Levels
    /// below 5 reach the else branch, which also removes 1. At level 3 the 12 HP take 12 hits, each
    /// at least 1 s apart.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {

            actualHP -= 1;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {

            actualHP -= 2;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {

            actualHP -= 3;
        }
        else
        {

            actualHP -= 1;

        }
    }

    /// <summary>
    /// BulletB and BulletC remove the same amounts: 3, 5 or 6 by tier.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {

            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {

            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {

            actualHP -= 6;
        }
        else
        {

            actualHP -= 3;

        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {

            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {

            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {

            actualHP -= 6;
        }
        else
        {

            actualHP -= 3;

        }
    }
    /// <summary>
    /// BulletD removes 9, 12 or 15, the most of the five tags.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {

            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {

            actualHP -= 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {

            actualHP -= 15;
        }
        else
        {

            actualHP -= 9;

        }
    }
    /// <summary>
    /// BulletE removes 7, 9 or 12 by tier.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {

            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {

            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {

            actualHP -= 12;
        }
        else
        {

            actualHP -= 7;

        }
    }

    /// <summary>
    /// Health is not clamped here and can go below 0. No second bullet hit can arrive before the
    /// scheduled defeat, since the 1 s knockback outlasts the 0.1 s delay.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and reward below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // A flat 35 experience, whatever the level.
        PlayerScript.PlayerExp += 35;
    }

    void EnemyKnocbak()
    {
        // enemyDefeated is static, and CheckHP clears it just before this call.
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            // Waits only when the flag is already set; the 1 s delay is the immunity window.
            yield return new WaitForSeconds(1);
            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // Alpha drops to about 0.29 for 1 s, matching the knockback window, then returns to
        // opaque.
        Color LumsaColor = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = LumsaColor;

        yield return new WaitForSeconds(1);
        Color OrigColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = OrigColor;

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Only rangeShoot gates behaviour; rangeClose and rangeAttack are drawn but unused here.
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
