/*
 * Runs a tougher chasing and shooting enemy in a 2D Unity scene, with 20 HP and a chase radius of
 * 9. Each physics step, FixedUpdate moves it toward the player while it is neither knocked back
 * nor cooling down from a shot, sets OnRange, flips the sprite and lets Attacking fire a
 * projectile with a 2.5-second lockout. A tagged bullet trigger subtracts damage based on the tag
 * and PlayerScript.PlayerLevel, checks HP, then starts a one-second knockback and a two-second
 * fade. A non-lethal hit plays no sound here. At zero HP, EnemyDefeat runs 0.1 seconds later, may
 * drop an orb depending on the counter i, and adds 25 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy02Stage2Script : MonoBehaviour
{
    public Transform player;
    public float enemySpeed = 1f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    /// <summary>
    /// Chase radius, inclusive; at 9 the enemy follows the player from three times rangeAttack.
    /// </summary>
    public float rangePersecution = 9f;
    /// <summary>
    /// Copied into actualHP on Start; a level-20 player needs two Gun E hits (12 each) or seven
    /// plain Bullet hits (3 each).
    /// </summary>
    public float MaxHP = 20f;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// Stepped 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat drops the orb only while it is 2.
    /// </summary>
    int i;
    public float playerPos;

    /// <summary>
    /// faceLeft is static, so all instances of this class share it, but it is separate from
    /// Enemy02Script's; OnRange and Attack belong to each enemy.
    /// </summary>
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
    /// This static belongs to this class alone and is only assigned false here, in Start and
    /// CheckHP.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    //Droped object
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Starts before execute program
    private void Start()
    {
        // Only layers 9 and 10 are set to ignore each other; this changes the global matrix, not
        // just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 becomes a Vector3 with z at 0, so the enemy is placed on the z = 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Each spawn resets its own flags, and also the static enemyDefeated.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    //After start, execute code continuosly
    private void FixedUpdate()
    {
        // A distance, not a position; it is measured from the Rigidbody2D position in the x-y
        // plane.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Detect Player
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;

        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 1f;
        }

        // All four conditions must hold, so the enemy holds still for the 2.5 seconds after each
        // shot. The step is capped at the speed times the physics step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) //Player detection
        {
            Vector2 pos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, pos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        // The knockback check at the top of the next step reassigns the speed before any movement
        // uses it.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 1f;
        }

        //Attack Range
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With no event, being inside rangeAttack sets OnRange. During an event, a distance
            // between rangeClose and rangeAttack matches no branch and keeps the previous value; a
            // distance inside rangeClose clears it.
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

        //Flip
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            // faceLeft is shared by every Enemy02Stage2Script, so the last instance to run this
            // step decides its value.
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }

        // Runs after OnRange is updated, so the attack uses this step's distance.
        Attacking();
        // Started every step; only coroutines that find i at 0 do anything, and their cycles may
        // overlap.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {
        // Setting Attack before spawning blocks repeat shots on later steps until CanAttack resets
        // it. The E02A animator bool stays true for the whole lockout.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            animator.SetBool("E02A", true);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        animator.SetBool("E02A", false);
    }

    public void SpawnProjectil()
    {
    }

    private void CheckMoving()
    {
        if (i == 0 || i == 1)
        {

        }
    }

    //Delay events before enemy defeated process
    IEnumerator RandomizeDrop()
    {
        // One cycle holds i at 0 for one second, at 1 for one second and at 2 for two seconds.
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

    //Received damage

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Any trigger during the one-second knockback skips all bullet branches, so hits closer
        // together than that deal no damage.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            // Checked after the subtraction so the new HP is what decides defeat.
            CheckHP();
            EnemyKnocbak();
            // OutOfKnockBack tests the flag once at its start, so EnemyKnocbak has to set it
            // first.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //Damage modified for BulletB
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //Damage modified for BulletC
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //Damage modified for BulletD
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //Damage modified for BulletE
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Damage pass
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            //Damage Pass to player in case of Overload
            PlayerScript.cgType = 2;
        }
    }

    public void DownHP()
    {
        // Levels below 15 take 1, 15 to 19 take 2, 20 and up take 3; at level 15 the 20 HP enemy
        // lasts 10 hits.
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
        {
            actualHP = actualHP - 1;
        }

    }
    //Gun B
    public void DownHPb()
    {
        // Gun B takes 3, 5 or 6; at level 20, 20 HP lasts 4 hits.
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
        {
            actualHP = actualHP - 3;
        }
    }
    //Gun C
    public void DownHPc()
    {
        // Gun C takes 2, 5 or 6 on the same level bands.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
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
        {
            actualHP = actualHP - 2;
        }
    }
    //Gun D
    public void DownHPd()
    {
        // Gun D takes 2, 3 or 5.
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
        {
            actualHP = actualHP - 2;
        }
    }
    //Gun E
    public void DownHPe()
    {
        // Gun E takes 7, 9 or 12; at level 5, 20 HP falls on the third hit.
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
        {
            actualHP = actualHP - 7;
        }
    }

    //This checks enemy HP 
    public void CheckHP()
    {
        // Invoke calls EnemyDefeat by name after 0.1 seconds. The knockback set by the same hit
        // keeps later bullets from scheduling it again.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        } 
    }

    public void EnemyDefeat()
    {
        // The object is removed only at the end of the frame, so the rest of this method still
        // runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Whether the orb appears depends on where RandomizeDrop's timing has left i.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        //Experience Pass to Player
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 25;
    }

    //Enemy Knockbak method
    private void EnemyKnocbak()
    {
        //Enemy Knockback when hitted
        if (enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// Each hit starts one of these; it waits one second and then clears knockback.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;

        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // Alpha is lowered for two seconds. A hit after the one-second knockback starts another
        // fade, and the earlier coroutine still restores full alpha at its own end.
        spriteRenderer.color = new Color(1, 1, 1, 0.294117647f);
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    //Draw conditions in scene engine
    private void OnDrawGizmos()
    {
        // Draws all four radii in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
