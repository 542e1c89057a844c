/*
 * Drives a second enemy with the same ranges, timings, damage tables and flow as Enemy012DScript.
 * FixedUpdate measures the distance to the player, chases, sets OnRange and facing, calls
 * Attacking and restarts RandomizeDrop. OnTriggerEnter2D passes each bullet tag to its DownHP
 * variant and then to CheckHP, which schedules EnemyDefeat. The static faceLeft and enemyDefeated
 * here belong to this class alone and are separate from Enemy012DScript's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health, cooldown and knockback flags are kept per instance. faceLeft and enemyDefeated are
/// shared by every Enemy012EScript.
/// </summary>
public class Enemy012EScript : MonoBehaviour
{
    /// <summary>
    /// This is set once in Start. If no Player-tagged object exists, Start throws, and every
    /// FixedUpdate that follows would fail on this reference.
    /// </summary>
    private Transform player;
    /// <summary>
    /// This is reassigned to 3 or 0 on every physics step, so an Inspector change has no lasting
    /// effect.
    /// </summary>
    public float enemySpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    /// <summary>
    /// Shooting needs a distance strictly below this value, so with 2.5 a player at exactly 2.5
    /// does not trigger it.
    /// </summary>
    public float rangeAttack = 2.5f;
    public float rangePersecution = 6.5f;
    /// <summary>
    /// Start copies this into actualHP, which the DownHP methods then lower.
    /// </summary>
    public float MaxHP = 35.0f;

    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    /// <summary>
    /// This takes the values 0, 1 and 2 over time through RandomizeDrop. A value of 2 at defeat
    /// drops the orb.
    /// </summary>
    int i;

    /// <summary>
    /// This holds the distance to the player, not a position.
    /// </summary>
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;


    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;

    /// <summary>
    /// This is static, so any instance's CheckHP overwrites the value seen by all others.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;


    void Start()
    {
        // The layer setting applies globally to the physics engine, not just to this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 conversion sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;


        player = GameObject.FindGameObjectWithTag("Player").transform;

    }

    void FixedUpdate()
    {
        // The distance uses the Rigidbody position, while the facing test below uses
        // transform.position.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // Chasing requires the player within rangePersecution, no EnemyOnKnockBack, CanMove true
        // (false for 0.5 s after a shot) and ToEvent at 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && CanMove == true && PlayerScript.ToEvent == 0)
        {
            Vector2 dest = new Vector2(player.position.x, player.position.y);
            // At speed 3 with a 0.02 s fixed step, each move covers at most 0.06 units, and
            // MoveTowards stops on the target instead of passing it.
            Vector2 newDest = Vector2.MoveTowards(rb2D.position, dest, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newDest);
        }

        // This runs after the move, so the knockback check above replaces the 0 before the next
        // move.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // With ToEvent nonzero and the distance between rangeClose and rangeAttack, or exactly at
        // rangeAttack, no branch runs and the previous OnRange stays.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }



        // An x scale of -1 mirrors the sprite toward a player on the right. When the x values are
        // equal, nothing changes.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }


        Attacking();
        // This restarts every step. Only coroutines that begin while i is 0 advance the counter.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // One shot, then the 3 s CanAttack cycle; Attack belongs to each instance, so every enemy
        // of this class waits on its own cooldown.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            animator.SetBool("E02A", true);

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Chasing returns after 0.5 s. The cooldown and the E02A animation flag end 2.5 s later, 3 s
    /// after the shot.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        animator.SetBool("E02A", false);
    }


    /// <summary>
    /// One run from i at 0 gives 1 at 1 s, 2 at 2 s and 0 at 4 s. Overlapping runs interleave their
    /// writes.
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
    /// Each contact matches at most one bullet tag, and hits count only while both knockback flags
    /// are false.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // This sets the shared cgType to 14 on player contact while OnHG is 0.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 14;
        }
    }


    /// <summary>
    /// Damage is 1 below level 15, 2 at levels 15–19 and 3 from level 20. At level 3, the default
    /// 35 health takes 35 hits.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 1;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        }
        else
            actualHP--;
    }

    /// <summary>
    /// Damage is 3 below level 15, 5 at levels 15–19 and 6 from level 20. At level 16, 35 health
    /// falls to 0 on the seventh hit.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 6;
        }
        else
            actualHP = actualHP - 3;
    }

    /// <summary>
    /// Damage is 2 below level 15, 3 at levels 15–19 and 5 from level 20. At level 20, 35 health
    /// reaches 0 on the seventh hit.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5;
        }
        else
            actualHP = actualHP - 2;
    }

    /// <summary>
    /// Damage is 2 below level 5, 5 at levels 5–14, 8 at levels 15–19 and 10 from level 20. At
    /// level 10, it takes 7 hits.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 8;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 10;
        }
        else
            actualHP = actualHP - 2;
    }

    /// <summary>
    /// Damage is 7 below level 15, 9 at levels 15–19 and 12 from level 20. At level 20, 35 health
    /// goes to -1 on the third hit.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 12;
        }
        else
            actualHP = actualHP - 7;
    }

    /// <summary>
    /// Defeat is queued with Invoke 0.1 s later instead of running now. The IsInvoking test keeps
    /// at most one call queued.
    /// </summary>
    public void CheckHP()
    {
        if (actualHP <= 0)
        {
            enemyDefeated = true;
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            enemyDefeated = false;

        }

    }
    public void EnemyDefeat()
    {
        // Destruction is deferred until the end of the frame, so the lines below still run with
        // this object's transforms intact.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }


        // Each defeat grants 45 experience.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 45;
    }

    /// <summary>
    /// The two flags are handled in order: EnemyOnKnockBack clears at 0.5 s, then EnemyKnockBack
    /// 1.5 s later. Each wait happens only if its flag is set.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack == true)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }

    /// <summary>
    /// The dim step replaces any current tint, and the restore step always sets pure opaque white
    /// after 0.5 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color returnWhiteColor = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = returnWhiteColor;

        yield return new WaitForSeconds(0.5f);

        Color colorWhite = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorWhite;
    }



    /// <summary>
    /// This draws the rangeVision, rangeClose, rangeAttack and rangePersecution circles in green,
    /// in the editor only.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
