/*
 * Runs one enemy that chases and shoots at the player in a 2D Unity scene. Each physics step,
 * FixedUpdate measures the distance to the player. It moves the enemy toward the player through
 * the Rigidbody2D when the player is inside rangePersecution and the enemy is neither knocked back
 * nor attacking. It then updates OnRange and the facing, and calls Attacking, which fires a
 * projectile and blocks the next shot for 2.5 seconds. A tagged bullet trigger runs a fixed chain:
 * hit particles, damage scaled by PlayerScript.PlayerLevel, CheckHP, a one-second knockback and a
 * two-second fade. At zero HP, EnemyDefeat runs 0.1 seconds later and adds 15 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy02Script : MonoBehaviour
{
    public Transform player;
    /// <summary>
    /// FixedUpdate assigns 0 or 1 here before every move, so the Inspector value does not set the
    /// chase speed.
    /// </summary>
    public float enemySpeed = 1f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 4.5f;
    public float MaxHP = 12f;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// Cycled 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat drops an orb only when it reads 2.
    /// </summary>
    int i;
    public float playerPos;

    /// <summary>
    /// faceLeft is static, so every instance of this class reads and writes the same value, and the
    /// last one to run sets it. OnRange and Attack belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// True from a shot until CanAttack clears it 2.5 seconds later; while it is set, the enemy
    /// neither shoots nor chases.
    /// </summary>
    public bool Attack;

    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    /// <summary>
    /// This class only ever assigns it false, in Start and CheckHP; EnemyKnocbak reads it.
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
        // These calls change the global layer collision matrix for every object on layers 9, 10,
        // 11 and 14, and each spawn applies them again.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(14, 11, false);
        Physics2D.IgnoreLayerCollision(9, 11, false);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position sets z to 0, so x and y are kept and the enemy is placed
        // on the z = 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static and outlives instances, so a new spawn clears it here; knockback
        // and attack state are this enemy's own and start cleared.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    //After start, execute code continuosly
    private void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Detect Player
        if (EnemyOnKnockBack == true)
        {
            // During knockback the speed is 0, and the chase below also requires no knockback, so
            // a hit enemy stays put.
            enemySpeed = 0f;

        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 1f;
        }

        // MoveTowards caps each step at enemySpeed times the physics step and never overshoots the
        // target. At 1 unit per second and a 0.02 s step, that is 0.02 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) //Player detection
        {
            Vector2 pos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, pos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }       
        // This value only lasts until the next FixedUpdate, whose knockback check assigns the
        // speed again before any movement.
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
            // Traced with the default ranges: at distance 2 with no event, OnRange is true; at 4
            // it is false; at 0.5 during an event, the third branch clears it; at 2 during an
            // event, or at exactly 3, no branch matches and OnRange keeps its last value.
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
            // When both x positions are equal, neither branch runs, so the scale and faceLeft stay
            // as they were.
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }

        Attacking();
        // A new coroutine starts every physics step. Those that find i at 0 run the cycle and the
        // rest end at once, so several cycles can overlap.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {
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
        // Starting from 0, i becomes 1 after one second, 2 after another, and 0 again two seconds
        // later. Each inner check passes because it directly follows its own assignment.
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
        // A hit during knockback skips every bullet branch, so at most one damage chain runs per
        // second.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            // EnemyKnocbak must set the flag before OutOfKnockBack starts, because that coroutine
            // checks it once and ends at once if it is false.
            EnemyKnocbak();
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
        // Levels below 5 and 5 to 14 both take 1, 15 to 19 take 2, 20 and up take 3; at level 20
        // the 12 HP enemy falls in 4 hits.
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 1;
        }
        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;
        }
        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        } else
        {
            actualHP = actualHP - 1;
        }
        
    }
    //Gun B
    public void DownHPb()
    {
        // Gun B takes 3, 5 or 6 on the same level bands; at level 10, 12 HP lasts 4 hits.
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
    //Gun D
    public void DownHPd()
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
        {
            actualHP = actualHP - 2;
        }
    }
    //Gun E
    public void DownHPe()
    {
        // Gun E takes 7, 9 or 12, so at level 20 one hit removes all 12 HP.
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
        // Invoke finds EnemyDefeat by its name string, so renaming that method means changing this
        // string. The lethal hit also starts knockback, so bullet triggers during the 0.1 second
        // delay are ignored and the defeat is scheduled once.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, orb and experience below
        // still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        //Experience Pass to Player
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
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
        // The alpha stays low for two seconds, longer than the one-second knockback. With hits at
        // 0 s and 1.2 s, the first restore at 2 s ends the fade early, and the second at 3.2 s
        // changes nothing.
        spriteRenderer.color = new Color(1, 1, 1, 0.294117647f);
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    //Draw conditions in scene engine
    private void OnDrawGizmos()
    {
        // Draws all four radii around the transform in the editor, in one color.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
