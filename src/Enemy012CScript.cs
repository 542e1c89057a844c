/*
 * Runs one 2D shooting enemy: it follows the player inside rangePersecution, fires a projectile at
 * short range and takes bullet damage scaled by PlayerScript.PlayerLevel. FixedUpdate computes the
 * distance, moves the body unless knockback, an attack lock or event mode blocks it, then sets
 * facing and calls Attacking. Attacking spawns a projectile, and CanAttack frees movement after
 * 0.5 s and re-arms the shot after 3 s. Each trigger hit runs a tag-specific damage method and
 * CheckHP, which schedules EnemyDefeat to grant 45 experience and possibly drop an orb, depending
 * on the counter RandomizeDrop advances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy012CScript : MonoBehaviour
{
    // Variables
    Transform player;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    #region A.I.
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 6.5f;
    /// <summary>
    /// Stores the player distance computed at the start of each FixedUpdate, which the chase, stop
    /// and attack checks all read.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static, so all instances share one facing flag, and the enemy that updated last decides its
    /// value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    #endregion

    #region Vida
    public float MaxHP = 35f;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    #endregion

    #region Estados
    public static bool enemyDefeated;
    /// <summary>
    /// When set, FixedUpdate zeroes speed and skips the chase, and every bullet tag is ignored by
    /// OnTriggerEnter2D.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// False during the first 0.5 s of each attack, which freezes the chase while the projectile is
    /// spawned.
    /// </summary>
    public bool CanMove;
    #endregion

    #region Randomizar
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2; EnemyDefeat spawns an orb only when it is 2.
    /// </summary>
    int i = 0;
    #endregion

    #region Drop
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    #endregion

    #region Effect
    public AudioSource audioSource;
    public AudioClip soundDamage;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        // The physics layer setting is global, so this repeats the same setting for every enemy
        // that starts.
        Physics2D.IgnoreLayerCollision(9, 10, true);        // Ignorar la colision del jugador con projectiles

        actualHP = MaxHP;
        // Overwrites the inspector reference with this object's own Rigidbody2D, which must exist
        // because FixedUpdate reads rb2D.position.
        rb2D = GetComponent<Rigidbody2D>();

        // The Vector2 conversion discards z, so the position keeps x and y with z set to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Life System
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Requires a GameObject tagged Player when Start runs; otherwise the lookup returns null
        // and reading its transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knock Back Effect
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // Se desactiva el movimiento si esta en modo de eventos
        if (PlayerScript.ToEvent == 0)
        {
            // Seguimiento
            if (playerPos <= rangePersecution && EnemyOnKnockBack == false && CanMove == true)
            {
                Vector2 targetPos = new Vector2(player.position.x, player.position.y);
                // Time.deltaTime here equals the fixed step, so a 0.02 s step moves the body 0.06
                // units toward the player without overshooting.
                Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(newPos);
            }
        }
        
        // Pararse cerca del jugador
        if (playerPos <= rangeClose)
        {
            // Movement has already used the speed for this step, and the next FixedUpdate resets
            // it from the knockback flag before it moves again.
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        // Attack
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Outside event mode, OnRange becomes true under 2.5 units by default. A distance
            // exactly at rangeAttack, or event mode between rangeClose and rangeAttack, leaves the
            // previous value in place.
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

        // Mirada
        if (player.position.x < transform.position.x)
        {
            // Unmirrored scale means facing left and -1 on x faces right; identical x positions
            // change neither the scale nor faceLeft.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
        }

        Attacking();

        // Starts a RandomizeDrop run each physics step; runs started while i is 1 or 2 finish
        // immediately, and runs started during a 0 phase overlap.
        StartCoroutine(RandomizeDrop());
    }
    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Because Attack stays set for 0.5 + 2.5 = 3 s, a player who stays in range is shot
            // once every 3 s.
            Attack = true;
            CanMove = false;
            animator.SetBool("E02A", true);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        animator.SetBool("E02A", false);
    }
    IEnumerator RandomizeDrop()
    {
        // A run that starts at 0 holds it for 1 s, sets 1 for 1 s, sets 2 for 2 s, then sets 0
        // again; each inner test is true right after the assignment.
        if(i == 0)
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each bullet tag runs the same hit sequence with its own damage method, and none applies
        // while either knockback flag is true.
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if(EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Player")
        {
            // On player contact, cgType is set to 14 only when OnHG is 0.
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 14;
            }
        }
    }

    /// <summary>
    /// Level tiers are below 5, 5–14, 15–19 and 20 or more; this method subtracts 1, 1, 2 and 3, so
    /// level 12 needs 35 hits on a 35 HP enemy.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3;

        } else {
            actualHP -= 1;

        }
    }

    /// <summary>
    /// Subtracts 3, 3, 5 and 6 across the tiers; at level 15 seven hits remove exactly 35 HP.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;

        } else {
            actualHP -= 3;

        }
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;

        } else {
            actualHP -= 2;
        }
    }

    /// <summary>
    /// Below level 5 this costs 2 HP, against 5, 8 and 10 for the higher tiers.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 8;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10;

        } else {
            actualHP -= 2;
        }
    }

    /// <summary>
    /// Costs 7, 7, 9 or 12 HP by tier; five hits at level 3 bring 35 HP to exactly 0, which counts
    /// as defeat.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;

        } else {
            actualHP -= 7;
        }
    }

    /// <summary>
    /// enemyDefeated is static, so this instance's result overwrites whatever another enemy last
    /// wrote.
    /// </summary>
    public void CheckHP()
    {
        if (actualHP <= 0)
        {
            enemyDefeated = true;
            // Repeated hits before the 0.1 s delay queue no extra invoke.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        } else
        {
            enemyDefeated = false;
        }
    }

    public void EnemyDefeat()
    {
        // The object is removed only at the end of the frame, so the particle, orb and experience
        // lines below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Whether an orb appears depends on the RandomizeDrop phase when the delayed call fires.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        PlayerScript.PlayerExp += 45;
    }

    /// <summary>
    /// Each wait happens only if its flag is already true when the coroutine begins, 0.5 s for
    /// EnemyOnKnockBack and then 1.5 s for EnemyKnockBack.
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
    IEnumerator ChangeColorEnemy()
    {
        // Shows the hit as partial transparency for 0.5 s before returning to opaque white;
        // overlapping runs each restore the colour on their own timer.
        Color a = new Color(1f,1f,1f,0.29411766f);
        spriteRenderer.color = a;
        yield return new WaitForSeconds(0.5f);
        Color b = new Color(1f,1f,1f,1f);
        spriteRenderer.color = b;
    }

    void OnDrawGizmos()
    {
        // Draws the four ranges as green wire spheres in the editor only.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
