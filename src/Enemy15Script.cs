/*
 * Runs a ranged enemy with the same structure as Enemy14Script but its own numbers: 25 health, a
 * strict distance test against rangeAttack, a three-second shot cooldown and lower damage per
 * bullet tag. Each physics step it measures the distance to the player and may fire. It also
 * starts a drop-timer coroutine. Bullet triggers lower HP by an amount set by the player's level,
 * give one second of immunity and fade the sprite. When HP reaches zero, EnemyDefeat runs 0.1
 * seconds later, awards 75 experience and drops an orb if the counter i is 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy15Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Counter stepped 0, 1, 2 by RandomizeDrop; EnemyDefeat drops the orb only when it reads 2.
    /// </summary>
    private int i;
    /// <summary>
    /// rangeAttack is the only range that affects behaviour here; the other two are drawn as
    /// gizmos.
    /// </summary>
    public float rangeVision = 5f, rangeClose = 2f, rangeAttack = 2f;
    public float playerPos;
    /// <summary>
    /// faceLeft is shared across every Enemy15Script instance; OnRange and Attack are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float MaxHP = 25;
    /// <summary>
    /// Current health, set from MaxHP 25 in Start and lowered only by the DownHP methods.
    /// </summary>
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    public GameObject HitParticlesPrefab;
    /// <summary>
    /// Static and shared by all Enemy15Script objects; reset to false in Start and on every
    /// CheckHP.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        // Changes a scene-wide physics setting: layers 9 and 10 stop colliding for every object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Throws if no object tagged Player exists when Start runs, because .transform is read on
        // a null result.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Strict comparison: with rangeAttack 2, a player at 1.99 units triggers a shot but one at
        // exactly 2 does not. The Attack flag and PlayerScript.ToEvent being 0 also gate the shot.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // When the x positions match, faceLeft is left unchanged.
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // A fresh coroutine is started every physics step; only those that begin while i is 0
        // advance the cycle.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Spawns the projectile before firing the animator trigger; the flag set first blocks another
    /// shot until CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        animator.SetTrigger("E04A");
        StartCoroutine(CanAttack());
    }

    /// <summary>
    /// Three seconds between shots.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3f);
        Attack = false;
    }

    /// <summary>
    /// i becomes 1 after one second, 2 one second later, and 0 again two seconds after that.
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
    /// While this enemy's knockback flag is set, every bullet hitting it is ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The five tag branches share one sequence; EnemyKnocbak sets the flag that OutOfKnockBack
        // then waits on, so that pair must keep this order.
        if(col.tag == "Bullet")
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
        // Player contact sets PlayerScript.cgType to 22 while PlayerScript.OnHG is 0.
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0f)
            {
                PlayerScript.cgType = 22;
            }
        }
    }

    /// <summary>
    /// Bullet: 1 below level 15, 2 for 15 to 19, 3 from 20. At level 20, health 25 needs 9 hits,
    /// since 8 hits leave 1, and hits are at least a second apart because of the immunity.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5f & PlayerScript.PlayerLevel < 15f)
        {
            actualHP--;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        }
        else
        {
            actualHP--;
        }
    }

    /// <summary>
    /// BulletB: 2 below level 15, 3 for 15 to 19, 5 from 20; levels under 5 take the else value of
    /// 2.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5f;
        }
        else
        {
            actualHP = actualHP - 2f;
        }
    }

    /// <summary>
    /// BulletC: 3 below level 15, 5 for 15 to 19, 6 from 20.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 6;
        }
        else
        {
            actualHP = actualHP - 3f;
        }
    }

    /// <summary>
    /// BulletD: 7 below level 15, 8 for 15 to 19, 9 from 20; for example, three level 20 hits take
    /// 25 to -2.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 8f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9f;
        }
        else
        {
            actualHP = actualHP - 7f;
        }
    }

    /// <summary>
    /// BulletE: 7 below level 15, 9 for 15 to 19, 12 from 20.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f & PlayerScript.PlayerLevel < 15f)
        {
            actualHP = actualHP - 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 12f;
        }
        else
        {
            actualHP = actualHP - 7f;
        }
    }

    /// <summary>
    /// A lethal hit schedules EnemyDefeat after 0.1 seconds; during that time the immunity from the
    /// same hit blocks further calls.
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
    /// Destroy is deferred to the end of the frame, so the lines after it still spawn particles,
    /// maybe an orb, and add 75 to PlayerScript.PlayerExp.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 75;
    }

    /// <summary>
    /// Sets this enemy's knockback flag unless the shared enemyDefeated is true.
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
        // The flag test lets the coroutine end at once if no knockback was set.
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// The translucent fade lasts two seconds, then the colour is set back to opaque white,
    /// replacing any tint set elsewhere.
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
    /// Editor only: three green wire circles show the ranges.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
