/*
 * Runs a stationary enemy that shoots at the player in a 2D Unity scene. Each physics step,
 * FixedUpdate measures the distance to the player, and when it is under rangeShoot with no
 * cooldown and no PlayerScript event, Attack spawns Enemy03BulletPrefab and CanAttack clears
 * OnAttack 2.5 seconds later. Bullet triggers subtract damage based on the tag and
 * PlayerScript.PlayerLevel, check HP, then start a one-second knockback and a one-second fade. At
 * zero HP, EnemyDefeat runs 0.1 seconds later, may drop an orb depending on the counter i, and
 * adds 35 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy03AScript : MonoBehaviour
{
    public Transform player;
    /// <summary>
    /// In this class, rangeClose and rangeAttack are only drawn by OnDrawGizmos.
    /// </summary>
    public float rangeClose = 1f;
    /// <summary>
    /// Strict limit: the enemy fires only while the distance is below this value, regardless of
    /// which way it faces.
    /// </summary>
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    /// <summary>
    /// At 12 HP, a level-20 player's Gun D hit (15) defeats it at once.
    /// </summary>
    public float MaxHP = 12f;
    public Collider2D colaider;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public float playerPos;

    public float actualHP;
    /// <summary>
    /// These flags belong to each instance of this class; OnAttack works as the enemy's own
    /// firing cooldown.
    /// </summary>
    public bool OnRange;
    public bool OnAttack;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public Transform ProjectilSpawn;
    public GameObject Enemy03BulletPrefab;
    /// <summary>
    /// Static and only assigned false in this class, in CheckHP; EnemyKnocbak reads it.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    //Droped object
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Stepped 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat drops the orb only while it is 2.
    /// </summary>
    int i;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Starts before execute program
    private void Start()
    {
        // This changes the global collision matrix. Unlike the Enemy02 scripts, Start does not
        // reset the attack flag here.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Only HP is reset on spawn; each enemy has its own flags, so none are left over from an
        // instance that was destroyed mid-knockback or mid-cooldown.
        actualHP = MaxHP;
    }

    //After start, execute code continuosly
    private void FixedUpdate()
    {
        // Both positions are converted to Vector2, so z is ignored in the distance.
        playerPos = Vector2.Distance(player.position, transform.position);

        // OnAttack is set inside Attack before the cooldown coroutine starts, so at most one shot
        // is fired per 2.5 seconds.
        if (playerPos < rangeShoot && OnAttack == false && PlayerScript.ToEvent == 0)
        {
            Attack();
        }

        // A new coroutine starts every step; only those that find i at 0 run a cycle, so cycles
        // can overlap.
        StartCoroutine(RandomizeDrop());
    }

    private void Attack()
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

    //Delay events before enemy defeated process
    IEnumerator RandomizeDrop()
    {
        // Each cycle keeps i at 0 for one second, at 1 for one second and at 2 for two seconds
        // before it returns to 0.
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
        // Triggers during the one-second knockback skip all bullet branches, so each hit chain
        // runs at most once per second.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            // Checked after the damage so the new HP decides defeat.
            CheckHP();
            EnemyKnocbak();
            // OutOfKnockBack checks the flag once at its start, so EnemyKnocbak must set it first.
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
            PlayerScript.cgType = 3;
        }
    }

    public void DownHP()
    {
        // Levels below 15 take 1, 15 to 19 take 2, 20 and up take 3; at level 20, 12 HP lasts 4
        // hits.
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
        // Gun B takes 3, 5 or 6.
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
        // Gun C takes 3, 5 or 6, the same as Gun B here.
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
    //Gun D
    public void DownHPd()
    {
        // Gun D takes 9, 12 or 15, so from level 15 a single hit removes the full 12 HP.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 15;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }
    //Gun E
    public void DownHPe()
    {
        // Gun E takes 7, 9 or 12.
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
        enemyDefeated = false;
        // Defeat is scheduled by method name with Invoke, so renaming EnemyDefeat means updating
        // this string. Knockback from the same hit keeps later bullets from scheduling it again.
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy completes at the end of the frame, so the particles, orb and experience below
        // still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if RandomizeDrop's timing has left i at 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        //Experience Pass to Player
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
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
    /// Started right after EnemyKnocbak, so it finds the flag true, waits one second and clears it.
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
        // The fade and the knockback both last one second, so the enemy turns opaque at about the
        // time it can be hit again.
        spriteRenderer.color = new Color(1, 1, 1, 0.294117647f);
        yield return new WaitForSeconds(1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    //Draw conditions in scene engine
    private void OnDrawGizmos()
    {
        // Draws the three radii in green in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
