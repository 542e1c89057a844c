/*
 * Chases and shoots at the Player-tagged object. Within rangePersecution it moves its Rigidbody2D
 * toward the player each physics step. When OnRange is set, it fires ProjectilPrefab, sets
 * animator bool E02A, freezes movement for 0.5 seconds and blocks further shots for 3 seconds in
 * total. Facing flips through localScale.x. Triggers tagged Bullet through BulletE subtract HP by
 * a per-tag table keyed on PlayerScript.PlayerLevel, gated by two knockback flags, and flash the
 * sprite translucent. CheckHP schedules a single EnemyDefeat, which spawns particles, possibly an
 * orb, and adds 45 PlayerExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy012AScript : MonoBehaviour
{
    /// <summary>
    /// enemySpeed is reset each step to 3 or 0, so its inspector value does not persist;
    /// rangeVision is only drawn as a gizmo.
    /// </summary>
    public float enemySpeed = 3f, rangeVision = 6f, rangeClose = 1f, rangeAttack = 2.5f, rangePersecution = 6.5f;
    private Transform player;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    private int i = 0;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange, Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic, PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    /// <summary>
    /// enemyDefeated is static, so every Enemy012AScript instance shares it; the other flags belong
    /// to each enemy, so one enemy firing stops only its own movement for 0.5 seconds.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// CanMove is cleared by Attacking and restored 0.5 seconds later by CanAttack; it gates only
    /// the chase movement.
    /// </summary>
    public bool EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public float MaxHP = 35f;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // GetComponent replaces any inspector assignment, so the object itself must carry a
        // Rigidbody2D.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // Distance is measured from the Rigidbody2D position, while facing below compares
        // transform.position.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //enemy move
        if (EnemyOnKnockBack) { enemySpeed = 0f; }
        else if (!EnemyOnKnockBack) { enemySpeed = 3f; }

        // Movement needs the player within rangePersecution, no knockback, CanMove set and,
        // inside, ToEvent equal to 0.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && CanMove)
        {
            if (PlayerScript.ToEvent == 0)
            {
                Vector2 a = new Vector2(player.position.x, player.position.y);
                // MoveTowards caps the step at enemySpeed * deltaTime and does not pass the
                // target: at speed 3 and a 0.02-second step, the enemy closes 0.06 units per step.
                Vector2 b = Vector2.MoveTowards(rb2D.position, a, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(b);
            }
        }

        if (playerPos <= rangeClose) { enemySpeed = 0f; }
        else {
            enemySpeed = 3f;
        }

        //attack
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) { OnRange = true; }
        else if (playerPos > rangeAttack) { OnRange = false; }
        else if (playerPos < rangeClose) { OnRange = false; }

        //turn enemy
        if (player.position.x < transform.position.x) { transform.localScale = new Vector3(1f, 1f, 1f); faceLeft = true; }
        else if (player.position.x > transform.position.x) { transform.localScale = new Vector3(-1f, 1f, 1f); faceLeft = false; }

        // Runs after OnRange is updated, so a shot can fire in the same step the player enters
        // range. While ToEvent is not 0, OnRange can stay true from earlier, and Attacking checks
        // ToEvent itself so a stale value does not fire.
        Attacking();
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    { 
        if (OnRange && !Attack)
        {
            if (PlayerScript.ToEvent == 0)
            {   
            Attack = true;
            CanMove = false;
            animator.SetBool("E02A", true);
            // The projectile copies ProjectilSpawn's position and rotation; its flight is up to
            // the prefab.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
            }
        }
    }

    IEnumerator CanAttack()
    {
        // Timeline after a shot: movement resumes at 0.5 seconds, and firing is allowed again at 3
        // seconds.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        // This clears the "E02A" parameter that Attacking sets.
        animator.SetBool("E02A", false);
    }

    IEnumerator RandomizeDrop()
    {
        // Starting while i is 0 moves i to 1, 2 and back to 0 after 1, 2 and 4 seconds; otherwise
        // the coroutine ends at once.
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
        // Both knockback flags must be false for a hit to count; within this class they are only
        // cleared, in Start and OutOfKnockBack.
        if (col.tag == "Bullet" && !EnemyOnKnockBack && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            // cgType is set to 14 only when PlayerScript.OnHG is 0.
            if (PlayerScript.OnHG == 0) { PlayerScript.cgType = 14f; }
        }
    }

    public void DownHP()
    {
        // Levels below 15 take 1, 15 to 19 take 2, and 20 and above take 3.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 1f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 3f; }
         else
            actualHP -= 1f;
    }

    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 6f; }
        else
            actualHP -= 3f;
    }

    public void DownHPc()
    {
        // BulletC takes 2 below level 15, 3 for 15 to 19, and 5 from 20.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 5f; }
        else
            actualHP -= 2f;
    }

    public void DownHPd()
    {
        // BulletD takes 5, 8 or 10 for levels 5 to 14, 15 to 19 and 20 and above; levels below 5
        // fall to the else and take 2.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 8f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 10f; }
        else
            actualHP -= 2f;
    }

    public void DownHPe()
    {
        // BulletE takes 7, 9 or 12. At level 22 with the default MaxHP of 35, three hits leave 35
        // - 36 = -1, and the third hit triggers defeat.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 7f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 9f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 12f; }
        else
            actualHP -= 7f;
    }

    public void CheckHP()
    {
        // Zero counts as defeat; IsInvoking keeps repeated hits during the 0.1-second delay from
        // scheduling EnemyDefeat more than once.
        if (actualHP <= 0)
        {
            enemyDefeated = true;
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
            enemyDefeated = false;
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns below still read valid
        // transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }
        PlayerScript.PlayerExp += 45f;
    }

    IEnumerator OutOfKnockBack()
    {
        // Each flag is waited on only if it is true when checked. If both are set,
        // EnemyOnKnockBack clears after 0.5 seconds and EnemyKnockBack after 2 seconds; if only
        // the second is set, it clears after 1.5 seconds.
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }

    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite stays at alpha 75/255 for 0.5 seconds, then returns to opaque white.
        Color Alpha = new Color(1f, 1f, 1f, (75f / 255f));
        spriteRenderer.color = Alpha;
        yield return new WaitForSeconds(0.5f);
        Color FullAlpha = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = FullAlpha;
    }

    void OnDrawGizmos ()
    {
        // Editor-only drawing of the four ranges around the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
