  /*
   * Each physics step it measures the distance to the assigned player, sets OnRange, faces the
   * player and may fire; it never moves itself. Firing and its 2.5 s cooldown run inside
   * CanAttack, guarded by the Attack flag. Bullet triggers take HP from a per-tag table chosen by
   * PlayerScript.PlayerLevel, set a one-second knockback that ignores further hits, and fade the
   * sprite. At zero HP EnemyDefeat runs 0.1 s later, awarding 22 experience and dropping an orb if
   * the counter i reads 2.
   */
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;

public class Enemy01AStaticScript : MonoBehaviour
{
    public float enemySpeed = 0.5f;
    /// <summary>
    /// Holds the distance to the player, recomputed each FixedUpdate and compared against
    /// rangeAttack.
    /// </summary>
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 0.5f;
    public float rangeAttack = 1f;
    public float rangePersecution = 3.5f;
    /// <summary>
    /// Stepped 0 → 1 → 2 → 0 by RandomizeDrop; EnemyDefeat drops an orb only at 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Must be assigned in the inspector; FixedUpdate dereferences it every step.
    /// </summary>
    public Transform player;
    public Rigidbody2D rb2D;

    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Static, shared by all instances; the last enemy to run the facing check sets it.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;
    public Animator animator;

    /// <summary>
    /// With BulletE dealing at least 15, one BulletE hit at level 5 or above leaves 1 HP, so a
    /// second counted hit is needed.
    /// </summary>
    public float MaxHP = 16f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact; //Es dentro del objeto para colocar particulas de impacto
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilE01aPrefab;
    public Transform ProjectilSpawn;

    /// <summary>
    /// Static across all instances of this class; Start and CheckHP set it to false and
    /// EnemyKnocbak reads it.
    /// </summary>
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    void Start()
    {
        // Project-wide physics setting, repeated by each instance and lasting after this enemy is
        // gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Converting back from Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }
    private void FixedUpdate()
    {
        //Vector2.Distance es un método que funciona mejor para el cálculo de 
        //la distancia y posición entre enemigo y player
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Ataque a distancia//////////////////
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Inside rangeAttack while ToEvent is nonzero, neither branch runs, so OnRange keeps
            // its last value.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }

        ////////////////////POSICIÓN/////////////////
        if (player.position.x < transform.position.x)
        {
            // Player to the left gives scale x 1, player to the right gives -1; equal x changes
            // nothing.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }
        // Uses the OnRange value set just above.
        Attacking();
        // Started every step; only coroutines begun while i is 0 wait and advance it.
        StartCoroutine(RandomizeDrop());

    }
    private void Attacking()
    {

        // Attack is set before the coroutine starts, so later steps skip firing until CanAttack
        // clears it.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            StartCoroutine(CanAttack());
        }
        
           


    }
    /// <summary>
    /// The animation trigger and projectile spawn happen synchronously on start, before the first
    /// yield. Attack then stays true for 2.5 s, which spaces shots at least that far apart.
    /// </summary>
    private IEnumerator CanAttack()
    {
        animator.SetTrigger("E01aATrigger");
        Instantiate(ProjectilE01aPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    

    /// <summary>
    /// From i == 0: i becomes 1 after 1 s, 2 after 2 s and 0 after 4 s.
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
    /// One block per bullet tag, each gated by no knockback, and the first match sets knockback.
    /// EnemyKnocbak must come before OutOfKnockBack, whose flag test runs immediately on start.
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

        // Writes 1 to PlayerScript.cgType while PlayerScript.OnHG is 0, whether or not knockback
        // is active.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }


    /// <summary>
    /// Levels below 5 and 5–14 deal the same amount; 15–19 and 20+ step up. Bullet gives 2, 2, 3,
    /// 5, so at level 20 MaxHP 16 needs four hits (16 → 1 after three, then -4).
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
    /// BulletE deals 15, 15, 18, 20; from level 15 on, one hit clears MaxHP 16.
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
    /// Schedules EnemyDefeat by name after 0.1 s; the knockback set next blocks more bullet hits
    /// before it runs.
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
    /// Destroy takes effect at the end of the frame, so the particles, the orb check and the 22
    /// experience still happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 22;
    }
    /// <summary>
    /// Only raises the flag; OutOfKnockBack lowers it.
    /// </summary>
    void EnemyKnocbak()
    {
        if (enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// Checks the flag synchronously, then clears it after 1 s.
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
    /// Fades to 80/255 alpha for 2 s, longer than the 1 s knockback, so fades from back-to-back
    /// hits can overlap.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 1, 80 / 255f);
        yield return new WaitForSeconds(2);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }



    /// <summary>
    /// Editor-only wire circles, one per radius.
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
