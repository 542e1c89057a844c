/*
 * Runs an enemy, which this code never moves, that shoots at the player and loses health to tagged
 * bullets. Each physics step measures the distance to the player. When that distance is under
 * rangeShoot and no cooldown is running, it spawns a projectile and starts a 2.5 s cooldown. A
 * trigger hit from one of five bullet tags subtracts HP by an amount that depends on the player's
 * level, checks for death, and opens a 1 s knockback window in which further bullets are ignored.
 * Death runs 0.1 s later: the object is destroyed, particles spawn, an orb may drop depending on
 * the counter i, and the player gains 40 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy03BUpScript : MonoBehaviour
{
    public float rangeClose = 1f;
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    public Collider2D colaider;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Holds the distance to the player, not a position; it is recomputed every FixedUpdate and
    /// compared with rangeShoot.
    /// </summary>
    public float playerPos;
    private Transform player;
    public float actualHP;
    /// <summary>
    /// enemyDefeated is static, so every instance of this class shares one defeated flag; each
    /// enemy keeps its own attack cooldown and knockback window.
    /// </summary>
    public bool OnRange ;
    public bool OnAttack;
    /// <summary>
    /// Start copies this into actualHP. At 9, a player below level 15 needs nine "Bullet" hits, and
    /// knockback forces each hit to be at least 1 s after the last.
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
    /// <summary>
    /// Static, so the Start of any instance resets it for all of them.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    // Drops 
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Drop cycle counter that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat drops an orb
    /// only when it is 2.
    /// </summary>
    int i = 0;
    // Audio
    public AudioSource audioSource;
    public AudioClip soundDamage;
    // Start is called before the first frame update
    void Start()
    {
        // This setting applies to the whole 2D physics world, not just this enemy, and stays in
        // effect after this object is destroyed.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // Rebuilds the position from x and y only, which sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        OnAttack = false;
        // Throws if no object tagged Player exists when this enemy starts; the cached Transform is
        // then read every FixedUpdate.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);
        // All three conditions must hold: the player is closer than rangeShoot, no cooldown is
        // running, and the static PlayerScript.ToEvent is 0.
        if (playerPos < rangeShoot && !OnAttack && PlayerScript.ToEvent == 0)
        {
            Attack();
        }
        // Starts a new coroutine every physics step. Coroutines started while i is not 0 end at
        // once, so only those started on 0 advance the cycle.
        StartCoroutine(RandomizeDrop());
    }
    private void Attack()
    {
        OnAttack = true;
        // The projectile takes the spawn point's position and rotation; its movement comes from
        // the bullet's own script.
        GameObject bullet = Instantiate(Enemy03BulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        // Cooldown between shots. OnAttack belongs to each enemy, so firing blocks only this
        // instance until the wait runs out.
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;

    }
    IEnumerator RandomizeDrop()
    {
        // One pass moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
        // more. Whether an orb drops therefore depends on where in this cycle the enemy dies.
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
    /// Every bullet branch is gated on the knockback flag, so only the first bullet in a 1 s
    /// window does damage; contact with the player sets PlayerScript.cgType to 4 when OnHG is 0.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // TIPO A
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Each branch tests a different tag, so at most one runs per trigger. The steps run in
            // this order so that CheckHP sees the reduced HP and the knockback flag is set before
            // any later trigger arrives.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            // Setting the knockback flag here makes every bullet branch skip until OutOfKnockBack
            // clears it 1 s later.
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
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 4;
            }
        }
    }
    /// <summary>
    /// Damage grows with PlayerScript.PlayerLevel: levels below 5 and levels 5 to 14 both give 1,
    /// levels 15 to 19 give 2, and level 20 and up give 3. Any level below 5, negative included,
    /// falls to the else branch.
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
    /// Uses the same level bands as DownHP, with amounts 3, 5 and 6; DownHPc below uses the
    /// identical table.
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
    /// Largest per-hit amounts: 9, 12 and 15. At level 16 one hit takes a full-health enemy from 9
    /// to -3, so a single BulletD defeats it at any level.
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
    /// Removes 7, 9 or 12 by level band, so from level 15 up one hit defeats an enemy at its full 9
    /// HP.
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
        // HP can go below zero, and any value at or under 0 counts as defeat.
        if (actualHP <= 0)
        {
            // Defeat is delayed 0.1 s. The knockback flag set right after this call keeps later
            // bullets from scheduling it again before the object is gone.
            Invoke("EnemyDefeat", 0.1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, the orb and the
        // experience below still run.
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
        // A second call while the flag is already set leaves it unchanged.
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    IEnumerator OutOfKnockBack()
    {
        // Only waits when the flag is set, which the hit branches ensure by calling EnemyKnocbak
        // first.
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }
    // Animation
    IEnumerator ChangeColorEnemy()
    {
        // Drops alpha to 75/255, about 0.29, for the same 1 s as the knockback window, so the fade
        // shows while the enemy ignores bullets.
        spriteRenderer.color = new Color(1f, 1f, 1f, 75f / 255f);
        yield return new WaitForSeconds(1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Drawn in the Scene view on every editor repaint, whether or not the object is selected.
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
