/*
 * Controls a boss that fires a projectile whenever the player is within rangeAttack, ToEvent is 0
 * and the 3.5 second cooldown held in Attack has run out. A trigger tagged Bullet, BulletB,
 * BulletC, BulletD or BulletE costs 1, 2, 2, 3 or 9 HP. It then blocks hits for one second through
 * EnemyOnKnockBack and fades the sprite for two. At zero HP or below the boss is destroyed 0.1
 * seconds later and grants 70 experience, with an orb only when the counter i equals 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class EnemyBossBCScript : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float MaxHP = 15f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Counter stepped by RandomizeDrop coroutines; EnemyDefeat drops the orb only when it is 2.
    /// </summary>
    int i;
    public float playerPos;
    /// <summary>
    /// The static flags are shared by every instance of this class, but attack and knockback state
    /// belong to each one.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public GameObject HitParticlesPrefab;
    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;


    private void Start()
    {
        // IgnoreLayerCollision edits the global collision matrix, so the effect outlives this boss
        // and applies to every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // Replaces any Inspector-assigned body with this object's own Rigidbody2D, whose position
        // FixedUpdate reads.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, 
        transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }



    private void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 00)
        {
            Attacking();
        }

        // A fresh coroutine starts on every physics step; each one checks i once at its start and
        // proceeds only if i is 0.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        // CanAttack holds Attack true for 3.5 seconds, so the range check keeps failing and no
        // second projectile spawns during that time.
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        if (i == 0){
        yield return new WaitForSeconds(1);
        i = 1;

            if (i == 1){
            yield return new WaitForSeconds(1);
            // The checks that follow are always true for this run, since i was just set, so one
            // run passes i through 1 and 2 back to 0 over four seconds.
            i = 2;
            }
            if (i == 2){
            yield return new WaitForSeconds(2);
            i = 0;
            }
        }
    }

    /// Area para sinadi damageada
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Example with MaxHP 15: five BulletD hits give 12, 9, 6, 3, 0. The fifth reaches zero,
        // which CheckHP counts as defeat.
        if (col.tag == "Bullet" &&  !EnemyOnKnockBack)
        {
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

        DownHP();
        // CheckHP runs after the subtraction so the current hit is included in the test.
        CheckHP();

        EnemyKnocbak();
        // The one-second wait keeps EnemyOnKnockBack true, so every branch here is skipped for
        // hits during that second.
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletB" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPb();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPc();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPd();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPe();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

    }
    
    public void DownHP()
    {
        actualHP = actualHP - 1;
    }

    public void DownHPb()
    {
        actualHP = actualHP - 2;
    }


    public void DownHPc()
    {
        actualHP = actualHP - 2;
    }


    public void DownHPd()
    {
        actualHP = actualHP - 3;
    }

    public void DownHPe()
    {
        actualHP = actualHP - 9;
    }



    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The 0.1 second delay is shorter than the knockback window, so no second hit can land
            // in time to schedule EnemyDefeat again.
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the particles, the orb check and the
        // experience grant below still execute.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 70;
    }

    private void EnemyKnocbak()
    {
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
        // The sprite drops to alpha 75/255, about 0.29, for two seconds, which is longer than the
        // one-second knockback.
        spriteRenderer.color = new Color(1, 1, 1, 75f / 255f);
        yield return new WaitForSeconds(2);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
