/*
 * Runs a ranged enemy with fixed damage per bullet tag, not scaled by player level. Each physics
 * step it fires a projectile when the player is within rangeAttack, with a 3.5 second cooldown and
 * no animation trigger. It does not update faceLeft and has no player-contact branch. Unlike the
 * other enemies it does not look up the player in Start, so player must already be assigned before
 * FixedUpdate first runs. Defeat at zero health gives 70 experience and, if the counter i is 2, an
 * orb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBossBAScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Drop-cycle counter moved by RandomizeDrop and read by EnemyDefeat.
    /// </summary>
    private int i;
    /// <summary>
    /// Only rangeAttack is used by the logic; all three ranges are drawn as gizmos.
    /// </summary>
    public float rangeVision = 6, rangeClose = 1f, rangeAttack = 2f;
    public float playerPos;
    /// <summary>
    /// faceLeft is shared static state for all instances of this class.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float MaxHP = 15;
    /// <summary>
    /// Set from MaxHP 15 in Start; the DownHP methods subtract fixed amounts.
    /// </summary>
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public GameObject HitParticlesPrefab;
    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Shared by every EnemyBossBAScript; Start and CheckHP set it to false, and EnemyKnocbak reads
    /// it.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        // Turns off collisions between layers 9 and 10 across the whole scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Sets z to 0 and keeps x and y.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    void FixedUpdate()
    {
        // Uses the player field as set before Start, since Start does not assign it here.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Inclusive test: at rangeAttack 2 a player exactly 2 units away still triggers a shot, if
        // the cooldown is clear and PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // Starts a drop-cycle coroutine every step; those started while i is not 0 end
        // immediately.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Sets the cooldown flag before spawning, so the next physics step cannot fire a second
    /// projectile.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        // 3.5 seconds pass before the next shot is allowed.
        yield return new WaitForSeconds(3.5f);
        Attack = false;
    }

    /// <summary>
    /// Cycles i 0 to 1 after one second, to 2 after another second, and back to 0 after two more.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Hits are ignored while this enemy's knockback flag is true. There is no "Player" contact
    /// branch here.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyKnocbak has to run before OutOfKnockBack in each branch so the coroutine finds the
        // flag set and later clears it.
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    /// <summary>
    /// Damage per tag, independent of player level: Bullet 1, BulletB 2, BulletC 2, BulletD 3,
    /// BulletE 9. From 15 health, two BulletE hits reach -3 and the second one triggers defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP--;
    }

    public void DownHPb()
    {
        actualHP = actualHP - 2;
    }

    public void DownHPc()
    {
        actualHP = actualHP - 2;
    }

    public void DownHPd()
    {
        actualHP = actualHP - 3;
    }

    public void DownHPe()
    {
        actualHP = actualHP - 9;
    }

    /// <summary>
    /// When health is 0 or below, EnemyDefeat runs 0.1 seconds later; the immunity from the same
    /// hit blocks another call during that time.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);
        }
    }

    /// <summary>
    /// The object is removed only at the end of the frame, so particles, the orb check and the 70
    /// experience still happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 70;
    }

    /// <summary>
    /// Sets the flag only while the shared enemyDefeated is false.
    /// </summary>
    private void EnemyKnocbak()
    {
        if (enemyDefeated == false)
        {
            if (EnemyOnKnockBack == false)
            {
                EnemyOnKnockBack = true;
            }
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // Ends immediately if EnemyKnocbak did not set the flag.
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// Two seconds of translucency, one second longer than the hit immunity, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1, 1, 1, .29411766f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        Color normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = normal;
    }

    /// <summary>
    /// Draws the three ranges in green in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
