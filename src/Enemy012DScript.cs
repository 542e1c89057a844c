/*
 * Runs one enemy from Unity's physics loop. Start finds the Player-tagged object and resets the
 * state flags. Each FixedUpdate then measures the distance to the player, moves toward them,
 * updates OnRange and facing, calls Attacking, and starts a RandomizeDrop coroutine. Attacking and
 * CanAttack share the Attack and CanMove flags as a shot-and-cooldown cycle. Bullet triggers route
 * by tag to one DownHP variant and then to CheckHP, which queues EnemyDefeat. EnemyDefeat reads
 * the counter i to decide the orb drop and writes experience into PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chases the player within rangePersecution, faces them, fires one projectile per attack cycle
/// inside rangeAttack, and takes level-scaled damage from five bullet tags. Each enemy keeps its
/// own state flags; faceLeft and enemyDefeated are static and shared.
/// </summary>
public class Enemy012DScript : MonoBehaviour
{
    /// <summary>
    /// This is the Transform of the Player-tagged object, found once in Start. Every FixedUpdate
    /// dereferences it.
    /// </summary>
    private Transform player;
    /// <summary>
    /// This value is overwritten with 0 or 3 on every physics step, so the Inspector value does not
    /// set the chase speed.
    /// </summary>
    public float enemySpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// This is the chase radius. The speed is reset to 3 before each move, so movement continues
    /// inside rangeClose and halts only through CanMove, knockback or ToEvent.
    /// </summary>
    public float rangePersecution = 6.5f;
    public float MaxHP = 35.0f;

    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    /// <summary>
    /// This is the drop-cycle counter, stepped 0, 1, 2, 0 by RandomizeDrop. EnemyDefeat spawns the
    /// orb only when it reads 2.
    /// </summary>
    int i;

    /// <summary>
    /// Despite its name, this holds the distance to the player in world units, recomputed at the
    /// start of each FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// This field is static, so all enemies of this class share one value, and whichever instance
    /// runs FixedUpdate last decides it.
    /// </summary>
    public static  bool faceLeft;
    public  bool OnRange;
    public  bool Attack;
    public float actualHP;


    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;

    /// <summary>
    /// This field is shared by every instance. Start clears it and CheckHP sets it after each hit,
    /// so one enemy spawning or being hit overwrites what another wrote.
    /// </summary>
    public static  bool enemyDefeated;
    public  bool EnemyOnKnockBack;
    public  bool EnemyKnockBack;
    public  bool CanMove;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;


    void Start()
    {
        // This changes a global physics setting, not a per-object one. Every enemy repeats it in
        // Start, and it stays in force for all objects on those two layers.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Going through Vector2 drops z, so the object is placed at z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;


        // FindGameObjectWithTag returns null when nothing carries the tag, and reading .transform
        // then throws. A Player-tagged object must therefore exist before this runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;

    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Only this knockback check sets the speed used by this step's move. The rangeClose check
        // below runs after the move, so its value lasts only until the next step.
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && CanMove == true && PlayerScript.ToEvent == 0)
        {
            Vector2 dest = new Vector2(player.position.x,player.position.y);
            // Inside FixedUpdate, Time.deltaTime is the fixed step. At speed 3 and a 0.02 s step,
            // the enemy moves at most 0.06 units, and MoveTowards never passes the player's
            // position.
            Vector2 newDest = Vector2.MoveTowards(rb2D.position, dest, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newDest);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // With the defaults and ToEvent at 0, a distance of 2.0 gives true and 3.0 gives false.
        // With ToEvent nonzero, distances from rangeClose to rangeAttack match no branch, so
        // OnRange keeps its last value. A distance of exactly rangeAttack also leaves it
        // unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }



        // An x scale of 1 is used when the player is to the left and -1 when they are to the
        // right. Equal x leaves both the scale and faceLeft as they were.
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
        // A new coroutine starts every physics step. Those that find i at 0 run the timed
        // sequence, and the rest end at once.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // Attack stays true for 3 seconds after firing (see CanAttack), which limits this to one
        // projectile per 3 seconds.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            // This blocks chasing for the first 0.5 s of the cooldown, until CanAttack sets it
            // back.
            CanMove = false;
            animator.SetBool("E02A", true);

            // Only ProjectilSpawn's position and rotation are passed, with no target or direction.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// After a shot, chasing may resume at 0.5 s. At 3 s Attack clears and the E02A animation flag
    /// drops, so the next step in range can fire again.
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
    /// Started with i at 0, this makes i equal 1 after 1 s, 2 after 2 s and 0 after 4 s. Several
    /// copies can overlap, each writing on its own schedule, so the orb drop depends on i at the
    /// moment EnemyDefeat runs.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }

    }

    /// <summary>
    /// A collider has one tag, so at most one bullet branch runs per contact. Each branch requires
    /// both knockback flags to be false.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet" && EnemyOnKnockBack == false && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // Health must drop before CheckHP reads it; otherwise defeat would be judged on the
            // value from before this hit.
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

        // On contact with the player, this writes 14 into the shared PlayerScript.cgType, but only
        // while OnHG is 0.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 14;
        }
    }


    /// <summary>
    /// The base bullet deals 1 below level 15, 2 at levels 15–19 and 3 from level 20. At level 20,
    /// the default 35 health needs 12 hits, since 11 hits leave 2.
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
    /// BulletB deals 3 below level 15, 5 at levels 15–19 and 6 from level 20.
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
    /// BulletC deals 2 below level 15, 3 at levels 15–19 and 5 from level 20.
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
    /// BulletD deals 2 below level 5, 5 at levels 5–14, 8 at levels 15–19 and 10 from level 20. At
    /// level 20, full health needs 4 hits.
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
    /// BulletE deals 7 below level 15, 9 at levels 15–19 and 12 from level 20. At level 10, 35
    /// health reaches exactly 0 on the fifth hit.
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

    public void CheckHP()
    {
        // At zero or below, defeat is delayed by 0.1 s; further hits in that window do not
        // schedule EnemyDefeat again.
        if(actualHP <= 0)
        {
            // Health is never clamped and may go negative; any value at or below zero counts as
            // defeat.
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
        // Destroy takes effect at the end of the frame, so the particles, the orb check and the
        // experience below still run and can still read EnDefPartic, SpawnOrbe and i.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }


        // The shared player total gains 45 experience per defeat.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 45;
    }

    /// <summary>
    /// This clears EnemyOnKnockBack after 0.5 s, then EnemyKnockBack after a further 1.5 s. A flag
    /// that is false when checked is skipped without waiting.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if(EnemyKnockBack == true)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }

    /// <summary>
    /// The sprite fades to about 0.29 alpha for 0.5 s, then returns to opaque white. With
    /// overlapping hits, the first copy to finish restores full alpha while later copies are still
    /// waiting.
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
    /// These are editor-only green wire circles showing the four radii around the enemy.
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
