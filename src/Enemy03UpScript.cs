/*
 * Drives a shooting enemy whose health drops when tagged bullets hit it. FixedUpdate measures the
 * distance to the player and, inside rangeShoot and outside cooldown, spawns Enemy03BulletPrefab
 * at ProjectilSpawn. OnTriggerEnter2D sends each of five bullet tags to its own damage table keyed
 * on the player's level, then runs CheckHP, a 1 s knockback that blocks further hits, and a 1 s
 * fade. Death is scheduled 0.1 s ahead and spawns particles, drops an orb when the counter i is 2,
 * and credits the player with experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same behaviour as Enemy03BUpScript: fires within rangeShoot on a 2.5 s cooldown and gives 40
/// experience on defeat. Its static enemyDefeated is separate from the other class's.
/// </summary>
public class Enemy03UpScript : MonoBehaviour
{
    public float rangeClose = 1f;
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    public Collider2D colaider;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Holds the straight-line distance to the player, refreshed each physics step; it is not a
    /// coordinate.
    /// </summary>
    public float playerPos;
    private Transform player;
    public float actualHP;
    /// <summary>
    /// These flags are per instance: each enemy has its own cooldown and knockback window; only
    /// the static enemyDefeated is shared by every instance of this class.
    /// </summary>
    public bool OnRange ;
    public bool OnAttack;
    /// <summary>
    /// Start copies this into actualHP. With 9 and a player below level 15, nine "Bullet" hits are
    /// needed, each at least 1 s apart.
    /// </summary>
    public float MaxHP = 9;
    //Particulas muerte
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
   //Particulas Golpe
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    // Proyectil
    public Transform ProjectilSpawn;
    public GameObject Enemy03BulletPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    // Drops 
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Counter that RandomizeDrop steps 0, 1, 2, 0; an orb drops only if the enemy dies while it is
    /// 2.
    /// </summary>
    int i = 0;
    // Audio
    public AudioSource audioSource;
    public AudioClip soundDamage;
    // Start is called before the first frame update
    void Start()
    {
        // This call changes collision between these two layers for the whole physics world, and
        // the setting persists after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // Assigning a Vector2 to the position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Resetting a static here means each newly started enemy clears the flag for every other
        // instance of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        OnAttack = false;
        // Throws if nothing tagged Player exists at start; FixedUpdate reads this Transform every
        // step.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);
        // Fires only when the player is inside rangeShoot, OnAttack is false and the static
        // PlayerScript.ToEvent equals 0.
        if (playerPos < rangeShoot && !OnAttack && PlayerScript.ToEvent == 0)
        {
            Attack();
        }
        // A new coroutine starts every step, but any started while i is not 0 returns immediately,
        // so only those started at 0 advance the cycle.
        StartCoroutine(RandomizeDrop());
    }
    private void Attack()
    {
        OnAttack = true;
        // Spawned with the spawn point's position and rotation; the bullet prefab's script moves
        // it.
        GameObject bullet = Instantiate(Enemy03BulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        // 2.5 s cooldown, kept per instance in OnAttack.
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;

    }
    IEnumerator RandomizeDrop()
    {
        // One pass holds 0 for 1 s, 1 for 1 s and 2 for 2 s before returning to 0.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // TIPO A
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Tags differ between branches, so at most one branch runs per trigger. Damage comes
            // before CheckHP so the check sees the new HP, and knockback is set in the same call
            // so the next bullet is skipped.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //TIPO O
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //TIPO U
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //TIPO I
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //TIPO ARCO IRIS
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //ATAQUE
        if (col.tag == "Player")
        {
            // Player contact writes 4 into the static PlayerScript.cgType only while
            // PlayerScript.OnHG is 0; this branch ignores knockback.
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 4;
            }
        }
    }
    /// <summary>
    /// Amounts by PlayerScript.PlayerLevel: 1 below 15, 2 for 15 to 19, and 3 from 20. Levels under
    /// 5, negative included, reach the else branch and also give 1.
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
        {
            actualHP = actualHP - 1;
        }
    }
    /// <summary>
    /// Amounts 3, 5 and 6 over the same level bands; DownHPc below repeats this table.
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
        {
            actualHP = actualHP - 3;
        }
    }
    public void DownHPc()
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
        {
            actualHP = actualHP - 3;
        }
    }
    /// <summary>
    /// Amounts 9, 12 and 15. Even the lowest removes all 9 starting HP, so one BulletD hit always
    /// defeats a full-health enemy.
    /// </summary>
    public void DownHPd()
    {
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
    /// <summary>
    /// Amounts 7, 9 and 12. From level 15, a single hit takes 9 HP to 0 or below.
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
        {
            actualHP = actualHP - 7;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // Defeat triggers at 0 or below, so overkill such as 9 - 12 = -3 still counts.
        if (actualHP <= 0)
        {
            // The 0.1 s delay runs while the knockback flag blocks further hits, so no second
            // defeat is scheduled.
            Invoke("EnemyDefeat", 0.1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and the experience update
        // after it still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Spawn Item
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Exp Player
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 40;
    }

    // Knockback 

    private void EnemyKnocbak()
    {
        // Leaves the flag alone if it is already set.
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    IEnumerator OutOfKnockBack()
    {
        // The flag was set just before this coroutine starts, so it always waits the full 1 s
        // before clearing it.
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }
    // Animation
    IEnumerator ChangeColorEnemy()
    {
        // Alpha 75/255, about 0.29, held for 1 s, the same length as the knockback window.
        spriteRenderer.color = new Color(1f, 1f, 1f, 75f / 255f);
        yield return new WaitForSeconds(1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Drawn in the Scene view on every editor repaint, with no need to select the object.
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
