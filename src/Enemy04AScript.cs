/*
 * Runs an enemy that fires ProjectilPrefab at the player, plays the E04A animation trigger and
 * tracks which side the player is on. Each physics step measures the distance from its Rigidbody2D
 * to the player, fires when that distance is under rangeAttack and no 3 s cooldown is running, and
 * updates the static faceLeft. Tagged bullet hits go through five level-based damage tables,
 * CheckHP, a 1 s knockback block and a 2 s fade. Death after 0.1 s spawns particles, may drop an
 * orb, and adds 30 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy04AScript : MonoBehaviour
{
    public float rangeVision = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// rangeClose and rangeAttack share the default of 2; only rangeAttack decides firing.
    /// </summary>
    public float rangeClose = 2f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Public and never looked up in Start, so it must be assigned in the Inspector; FixedUpdate
    /// reads it every step.
    /// </summary>
    public Transform player;
    /// <summary>
    /// Drop cycle counter, starting at 0 and stepped by RandomizeDrop; EnemyDefeat drops an orb
    /// only when it is 2.
    /// </summary>
    private int i;
    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same flag, and whichever enemy writes last in a step
    /// sets its value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public float MaxHP = 9;
    //Particulas muerte
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    //Particulas Golpe
    public Transform PointImpact;
    //Proyectil
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    public GameObject HitParticlesPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    // Drops 
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    // Audio
    public AudioSource audioSource;
    public AudioClip soundDamage;
    // Start is called before the first frame update
    void Start()
    {
        // This changes collision between the two layers for the whole physics world, and the
        // setting outlives this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // Replaces any Inspector-assigned body with the Rigidbody2D on this object; FixedUpdate
        // needs it for the distance.
        rb2D = GetComponent<Rigidbody2D>();
        // Writing back a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    void FixedUpdate()
    {
        // Measures from the Rigidbody2D position rather than the transform.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only when the player is inside rangeAttack, no cooldown is running and
        // PlayerScript.ToEvent is 0.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // When both x values are equal neither branch runs, so faceLeft keeps its last value.
        if(player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if(player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // Coroutines started while i is not 0 return at once, so only those started at 0 move the
        // counter.
        StartCoroutine(RandomizeDrop());
    }
    void Attacking()
    {
        Attack = true;
        // Spawned at ProjectilSpawn's position and rotation, in the same step as the animation
        // trigger.
        GameObject bullet = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        animator.SetTrigger("E04A");
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        // A longer cooldown than the type 03 enemies (3 s against 2.5 s), kept per enemy in the
        // Attack flag.
        yield return new WaitForSeconds(3f);
        Attack = false;

    }
    IEnumerator RandomizeDrop()
    {
        // One pass holds i at 0 for 1 s, 1 for 1 s and 2 for 2 s, then resets it to 0.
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
            // Each branch checks a distinct tag, so at most one runs per trigger. CheckHP follows
            // the damage so it sees the new HP, and knockback is set in the same call.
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
            if (PlayerScript.OnHG == 0)
            {
                // On contact this enemy writes 5 into PlayerScript.cgType, only while
                // PlayerScript.OnHG is 0; the type 03 enemies write 4.
                PlayerScript.cgType = 5;
            }
        }
    }
    /// <summary>
    /// Amounts 1, 2 and 3 by level band. Levels below 5 fall to the else branch and give 1, the
    /// same as levels 5 to 14.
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
    /// <summary>
    /// Differs from DownHPb only in the lowest band: 2 below level 15, then 5 and 6.
    /// </summary>
    public void DownHPc()
    {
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
    /// <summary>
    /// Amounts 5, 7 and 9, so a full-health enemy survives one hit below level 20 (9 - 7 = 2) and
    /// dies to one hit at 20 and up.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 5;
        }
    }
    /// <summary>
    /// Amounts 9, 12 and 14. Each removes at least the full 9 HP, so one hit always defeats a
    /// full-health enemy.
    /// </summary>
    public void DownHPe()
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
            actualHP = actualHP - 14;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // Any value at or below 0, including overkill such as -5, counts as defeat.
        if (actualHP <= 0)
        {
            // The knockback flag, set in the same trigger call, blocks further hits during this
            // 0.1 s delay, so defeat is scheduled only once.
            Invoke("EnemyDefeat", 0.1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the particles, the orb and the 30
        // experience still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Spawn Item
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Exp Player
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 30;
    }

    // Knockback 

    private void EnemyKnocbak()
    {
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    IEnumerator OutOfKnockBack()
    {
        // The flag is set just before this coroutine starts, so the wait always runs its full 1 s.
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }
    // Animation
    IEnumerator ChangeColorEnemy()
    {
        // The fade lasts 2 s while knockback lasts only 1 s, so the enemy can take a new hit while
        // still faded, which starts another fade.
        spriteRenderer.color = new Color(1f, 1f, 1f, 75f / 255f);
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws three wire circles in the Scene view on every editor repaint; with both defaults
        // at 2, the close and attack circles overlap.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
