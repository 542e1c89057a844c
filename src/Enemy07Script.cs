/*
 * Runs one ranged enemy with 18 base HP that fires at a nearby player, takes tiered bullet damage
 * and, once its HP is gone, grants experience and possibly an orb. The player Transform is not
 * looked up here, so it must be assigned before FixedUpdate first runs. Each physics step measures
 * the distance, fires when the conditions hold, updates the shared faceLeft and keeps
 * RandomizeDrop cycling i. Bullet triggers lower actualHP by tag and PlayerScript.PlayerLevel,
 * call CheckHP, and start a one-second knockback plus a two-second fade. CheckHP schedules
 * EnemyDefeat, whose orb drop depends on i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy07Script : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    /// <summary>
    /// Start copies this into actualHP; with 18, a level 10 player needs four BulletC hits of 5
    /// (18, 13, 8, 3, -2).
    /// </summary>
    public float MaxHP = 18;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Cycles 0, 1, 2, 0 under RandomizeDrop; EnemyDefeat drops the orb only when it reads 2.
    /// </summary>
    int i;

    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;

    /// <summary>
    /// enemyDefeated is static, so shared by all instances of this class. EnemyOnKnockBack belongs
    /// to each instance, so knockback on one does not make the others ignore bullets.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    //Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;

    // Start is called before the first frame update
    void Start()
    {
        // A global setting of the 2D physics world: collisions between layers 9 and 10 stop for
        // all objects, and every instance sets it again.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only within rangeAttack, when PlayerScript.ToEvent is 0, and while this enemy's
        // Attack flag is clear.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        if (player.position.x < transform.position.x)
        {
           // When both x values match, neither branch runs and faceLeft stays as it was; being
           // static, it ends up with the last instance's result.
           faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // A new coroutine begins every physics step, but only those that start while i is 0 go on
        // to change it.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // Raised before spawning so following steps skip the attack, then CanAttack lowers it two
        // seconds later; firing at 3.0 s allows another no earlier than the first step after 5.0
        // s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Timeline of one cycle begun at 0 s: i is 1 from 1 s, 2 from 2 s and 0 from 4 s, so a
        // defeat in the 2–4 s window drops the orb.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // All five bullet branches share the sequence and differ only in the damage method; while
        // EnemyOnKnockBack is set, a bullet triggers nothing, not even particles.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            // Needed before OutOfKnockBack: that coroutine checks the flag as soon as it starts
            // and, if it is false, ends without the one-second wait.
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Player contact only sets PlayerScript.cgType to 9, gated on PlayerScript.OnHG being 0;
        // knockback and HP are untouched.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 9;
        }
    }

    /// <summary>
    /// Level tiers: under 15 subtracts 2 (the else equals the 5–14 case), 15–19 subtracts 3, 20 and
    /// up 5; the result can drop below zero.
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
            actualHP -= 6;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;
        }
        else
        {
            actualHP -= 6;
        }
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10;
        }
        else
        {
            actualHP -= 5;
        }
    }

    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 15;
        }
        else
        {
            actualHP -= 9;
        }
    }

    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 12;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 16;
        }
        else
        {
            actualHP -= 12;
        }
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0f)
        {
            // EnemyDefeat follows 0.1 s later; the knockback started right after this call lasts a
            // full second, so no later bullet can schedule a second one first.
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is carried out after the current update, so the particles, orb and experience
        // below are still produced.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 35;
    }

    void EnemyKnocbak()
    {
       // enemyDefeated was just set false by CheckHP, so on a bullet hit this always starts
       // knockback; no force is applied, only the flag.
       if (!enemyDefeated && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1);

            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        Color cColor = new Color(1f, 1f, 1f, 0.294117647f);

        spriteRenderer.color = cColor;

        yield return new WaitForSeconds(2);

        Color cColor2 = new Color(1f, 1f, 1f, 1);

        spriteRenderer.color = cColor2;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green; Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose); Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
