/*
 * Runs one stationary enemy through fixed-step polling and trigger callbacks. FixedUpdate measures
 * the distance to the player found in Start and fires on a cooldown that Attack and CanAttack
 * share through OnAttack. It also keeps restarting RandomizeDrop, which cycles the counter i. A
 * bullet entering the trigger applies the damage table for its tag, and CheckHP schedules
 * EnemyDefeat once health reaches zero. EnemyDefeat reads i at that moment to decide whether an
 * orb drops, so the drop depends on timing and no random numbers are used.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Stationary shooter. It fires at the player inside rangeShoot, loses health by bullet tag and
/// player level, and on defeat grants experience and may drop an orb. Only the static
/// enemyDefeated below is shared by every instance of this class.
/// </summary>
public class E03C3Script : MonoBehaviour
{
    Transform player;

    public float MaxHP = 120;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;
    public float playerPos;
    public float rangeClose = 1f;
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    /// <summary>
    /// Lowered by the DownHP methods and may go below zero; CheckHP treats any value &lt;= 0 as
    /// defeat.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Drop phase stepped 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat spawns an orb only when it reads
    /// 2.
    /// </summary>
    int i;
    public bool OnRange;
    public bool OnAttack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject Enemy03CBulletPrefab;
    public GameObject OrbePrefab;

    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform ProjectilSpawn;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        // Changes the global layer collision matrix, so layers 9 and 10 stop colliding for every
        // object, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // The flag is static, so any instance starting clears it for all the others.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        OnAttack = false;
        // Needs an object tagged Player when Start runs; otherwise this line throws and every
        // FixedUpdate then fails on the null player.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyKnockBack = false;
        CanMove = true;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);
        // Fires only while no event is running (ToEvent == 0) and this enemy's cooldown is clear,
        // so each enemy fires at most one shot per 2.5 s.
        if (playerPos < rangeShoot && !OnAttack && PlayerScript.ToEvent == 0)
        {
            Attack();
        }
        // A distance exactly equal to rangeAttack matches neither branch, so OnRange keeps its old
        // value.
        if (playerPos < rangeAttack)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        // Starts a new coroutine every fixed step; only runs that find i == 0 do anything, the
        // rest end at once.
        StartCoroutine(RandomizeDrop());
    }

    void Attack()
    {
        // Set before spawning so FixedUpdate cannot fire again until CanAttack clears it 2.5 s
        // later.
        OnAttack = true;
        Instantiate(Enemy03CBulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // A run that finds i == 0 sets it to 1 after 1 s, to 2 after another 1 s, and back to 0
        // after 2 s more.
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
    /// Every bullet tag follows the same order: particles, then that tag's damage, then CheckHP so
    /// it sees the new health, then the knock-back and flash coroutines. While EnemyKnockBack is
    /// true, all bullets are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }
    /// <summary>
    /// Damage bands by PlayerScript.PlayerLevel: below 15 costs 1, 15 to 19 costs 2, and 20 and up
    /// costs 3. At these rates, 120 health takes 120 hits from a level 10 player.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3f;
        }
        else
        {
            actualHP -= 1f;
        }
    }
    /// <summary>
    /// Same bands as DownHP with 3, 5 and 6 damage; DownHPc uses identical values. At level 16, 120
    /// / 5 = 24 hits.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6f;
        }
        else
        {
            actualHP -= 3f;
        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6f;
        }
        else
        {
            actualHP -= 3f;
        }
    }
    /// <summary>
    /// 9, 12 and 15 damage by band. At level 3, 13 hits leave 3 health and the 14th drops it to -6.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 12f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 15f;
        }
        else
        {
            actualHP -= 9f;
        }
    }
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12f;
        }
        else
        {
            actualHP -= 7f;
        }
    }
    public void CheckHP()
    {
        // Defeat runs 0.1 s later, and more hits in that window do not schedule it again.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", .1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect after the current frame, so the particles, orb and experience below
        // still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 105f;
    }

    IEnumerator OutOfKnockBack()
    {

        // Each flag is cleared only if it is already true when checked; otherwise that wait is
        // skipped.
        if (EnemyOnKnockBack == true)

        {
            yield return new WaitForSeconds(.5f);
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
        // Hit flash: the sprite turns white at alpha 75/255 (about 0.29) for 1 s, then opaque
        // white. A white tint leaves the sprite's own colors unchanged.
        Color color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 75f / 255f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(1f);
        Color color2 = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        spriteRenderer.color = color2;
    }

    void OnDrawGizmos()
    {
        // Editor-only: the three radii are drawn in the same green and can be told apart only by
        // size.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose );
        Gizmos.DrawWireSphere(transform.position, rangeAttack );
    }
}
