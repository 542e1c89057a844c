  /*
   * Each physics step runs distance, chase, range, facing and firing in that order, and every step
   * is gated by PlayerScript.ToEvent being 0. The flags Attack and EnemyOnKnockBack carry state
   * between steps, and coroutines clear them later. A bullet hit flows through damage, a delayed
   * defeat check, knockback and a fade. Defeat pays experience into PlayerScript and may drop an
   * orb, depending on where the counter i stands in its 0-1-2 cycle.
   */
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;

/// <summary>
/// Chases the player inside rangePersecution, stops to fire a projectile within rangeAttack, and
/// takes level-scaled damage from five bullet tags. Each instance keeps its own knockback and
/// attack cooldown flags.
/// </summary>
public class Enemy01AScript : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate overwrites this before moving (0 during knockback, otherwise 1), so the
    /// inspector value of 0.5 only holds until the first physics step.
    /// </summary>
    public float enemySpeed = 0.5f;
    /// <summary>
    /// Despite the name, this holds the distance from the player to this body, refreshed each
    /// FixedUpdate; every range test compares against it.
    /// </summary>
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 0.5f;
    public float rangeAttack = 1f;
    public float rangePersecution = 3.5f;
    /// <summary>
    /// Drop-window counter. RandomizeDrop steps it 0 → 1 → 2 → 0, and EnemyDefeat drops an orb only
    /// when it reads 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Must be assigned in the inspector; FixedUpdate dereferences it every step.
    /// </summary>
    public Transform player;
    public Rigidbody2D rb2D;

    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Static, so all instances share one value; whichever enemy ran the facing check last decides
    /// it.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;
    public Animator animator;

    public float MaxHP = 15f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact; //Es dentro del objeto para colocar particulas de impacto
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilE01aPrefab;
    public Transform ProjectilSpawn;

    /// <summary>
    /// Static across every Enemy01AScript instance. Start and CheckHP set it to false, and
    /// EnemyKnocbak reads it before setting knockback.
    /// </summary>
    public static bool enemyDefeated = false;
    /// <summary>
    /// True for about one second after a counted hit. While set, it zeroes speed, stops the chase
    /// and makes OnTriggerEnter2D ignore further bullets.
    /// </summary>
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    void Start()
    {
        // This changes a project-wide physics setting rather than this object's, so each instance
        // repeats the same call and the setting outlives this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Rebuilding the position from a Vector2 sets z to 0 when it converts back to Vector3.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Resets this enemy's knockback and cooldown state. enemyDefeated is static, so it is also
        // cleared for any enemy already alive.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

    }
    private void FixedUpdate()
    {
        //Vector2.Distance es un método que funciona mejor para el cálculo de 
        //la distancia y posición entre enemigo y player
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The speed picked here is the one the chase move below uses this step.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }else if (!EnemyOnKnockBack)
        {
            enemySpeed = 1f;
        }

        // Chase band with defaults: 1 < distance <= 3.5. Attack being true also blocks the chase,
        // so the enemy stands still for the whole 2.5 s cooldown after each shot.
        if (playerPos <= rangePersecution && playerPos > rangeAttack && 
            !EnemyOnKnockBack &&!Attack && PlayerScript.ToEvent ==0)
        {
            animator.SetBool("Move", true);
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at speed 1 and a 0.02
            // s step the body advances 0.02 units. MoveTowards never passes the target.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);

        }
        if (EnemyOnKnockBack)
        {
            animator.SetBool("Move", false);
        }
        //////////////////////////COLISION ATTACK///////////////
        if (Attack)
        {
            animator.SetBool("Move", false);
        }


        /////////////////////RANGE CLOSE////////////////
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 1f;
        }
        


        //Ataque a distancia//////////////////
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0)
        {
            // If the player is inside rangeAttack while ToEvent is nonzero, neither branch runs
            // and OnRange keeps its previous value.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }

        ////////////////////POSICIÓN/////////////////
        if (player.position.x < transform.position.x)
        {
            // Scale x is 1 when the player is to the left and -1 (mirrored) when to the right;
            // equal x leaves the scale as it was.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }
        // Runs after OnRange was refreshed above, so firing uses this step's distance.
        Attacking();
        // A new coroutine starts every physics step. Only those started while i is 0 wait and
        // advance it; ones started at 1 or 2 finish at once.
        StartCoroutine(RandomizeDrop());

    }
    /// <summary>
    /// Sets Attack before anything else so the next step cannot fire again. It then triggers the
    /// animation, spawns the projectile at ProjectilSpawn and lets CanAttack clear Attack 2.5 s
    /// later.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            animator.SetTrigger("E01aATrigger");
            Instantiate(ProjectilE01aPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);


            StartCoroutine(CanAttack());
        }
    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Public entry that spawns one projectile at ProjectilSpawn without touching Attack or its
    /// cooldown.
    /// </summary>
    public void ES5Projectil()
    {
        Instantiate(ProjectilE01aPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    void CheckMoving()
    {
        if (i == 0)
        {

        }
        else if (i == 1)
        {

        }
        else if (i == 2)
        {

        }
    }

 

    /// <summary>
    /// From a start at i == 0: i becomes 1 after 1 s, 2 after 2 s, and 0 again after 4 s.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Tags map Bullet, BulletB to BulletE onto DownHP through DownHPe. Each block requires no
    /// knockback, and the first one that matches sets it, so a trigger counts at most one hit.
    /// EnemyKnocbak must run before OutOfKnockBack starts, because that coroutine tests the flag
    /// synchronously and would end without clearing it otherwise.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //Detecta colisión con pociones

        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }



        // Touching the player writes 1 to PlayerScript.cgType while PlayerScript.OnHG is 0;
        // knockback does not gate this.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }


    /// <summary>
    /// Level tiers are below 5, 5–14, 15–19 and 20 and up; the first two deal the same. For Bullet
    /// that is 2, 2, 3, 5, so at level 10 MaxHP 15 falls 15 → 1 after seven hits and to -1 on the
    /// eighth.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }
        else
        {
            actualHP -= 2;
        }
    }
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;
        }
        else
        {
            actualHP -= 3;
        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 6;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 6;
        }

    }
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 8;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 7;
        }
    }
    /// <summary>
    /// BulletE deals 15/15/18/20, so against MaxHP 15 one hit defeats at any level.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 15;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 18;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 20;
        }
        else
        {
            actualHP -= 15;
        }
    }
    /// <summary>
    /// Defeat is scheduled 0.1 s later through Invoke by method name, so the string must match
    /// EnemyDefeat. The knockback set right after blocks further bullet hits in that window.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        
    }
    /// <summary>
    /// Destroy only removes the object at the end of the frame, so the particles, the orb check and
    /// the 10 experience below still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 10;
    }
    void EnemyKnocbak()
    {
        if (enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// Tests the flag at once, without waiting, then clears it after 1 s; this timer alone ends
    /// knockback.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// Alpha drops to 80/255 (about 0.31) for 2 s, which outlasts the 1 s knockback. A hit after
    /// knockback ends starts a second fade, and the earlier fade restores full opacity on its own
    /// schedule.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 1, 80 / 255f);
        yield return new WaitForSeconds(2);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }



    /// <summary>
    /// Draws one editor-only wire circle per radius so the ranges can be tuned in the scene view.
    /// </summary>
    void OnDrawGizmos()
    {

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
