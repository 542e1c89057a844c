/*
 * Runs one 2D enemy that chases the player, takes hits from tagged bullets and is removed when its
 * health reaches zero. Each fixed step, FixedUpdate measures the distance to the player, steps
 * toward a point just left of them, sets the attack-range flag, turns the sprite to face them and
 * starts a drop-timer coroutine. A trigger hit picks a damage table from the bullet tag and the
 * player's level. CheckHP then either plays a hurt sound or schedules EnemyDefeat, which spawns
 * effects, may drop an orb depending on the drop timer, and grants experience. State is shared
 * through PlayerScript's static fields and this class's static flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01AC2Script : MonoBehaviour
{
    /// <summary>
    /// Found by the Player tag in Start; if no such object exists, reading .transform there throws.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop-cycle counter that RandomizeDrop steps 0, 1, 2; EnemyDefeat spawns an orb only when it
    /// reads 2.
    /// </summary>
    private int i;

    /// <summary>
    /// Holds the distance to the player, not a position, and is recomputed every fixed step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Start resets these for its own enemy, and the static enemyDefeated for every live enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// Copied into actualHP only in Start, so a later change does not alter a live enemy's health.
    /// </summary>
    public float MaxHP = 65;
    /// <summary>
    /// FixedUpdate overwrites this every step with 0 or 2.5, so an Inspector value lasts only until
    /// the first step.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.0f;

    // Start is called before the first frame update
    void Start()
    {
        // Turns off contacts between layers 9 and 10 for the whole physics world, not just this
        // enemy; every instance's Start repeats it.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // change position Enemy
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyKnockBack = false;
        CanMove = true; 
    }

    void FixedUpdate()
    {

        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }
        // This check runs last, so it alone decides the speed used below: 0 within rangeClose,
        // otherwise 2.5, whatever the knockback branch set.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // Aims one unit left of the player. MoveTowards caps each step at speed times the step
            // time, e.g. 2.5 × 0.02 s = 0.05 units, and never overshoots the target.
            Vector2 posTar = new Vector2(player.position.x - 1f, player.position.y);

            Vector2 newPos = Vector2.MoveTowards(rb2D.position, posTar, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }
        // If ToEvent is nonzero and the distance lies between rangeClose and rangeAttack, no
        // branch matches and OnRange keeps its previous value; with defaults 1 and 1.5, a distance
        // of 1.2 during an event leaves it unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }
        // Scale x is 1 when the player is to the left and -1 when to the right; an equal x leaves
        // both scale and faceLeft as they were.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }

        // A new RandomizeDrop starts every fixed step; each one acts only if i is 0 when it
        // starts.
        StartCoroutine(RandomizeDrop());

    }
    /// <summary>
    /// Fires one projectile when in range, not already attacking and no event is running; CanAttack
    /// frees movement after 0.5 s and allows the next shot after 3 s in total.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true)
        {
            if (Attack == false && PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
                StartCoroutine(CanAttack());
            }
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);        
        Attack = false;
    }
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after 2 s more; a run that
    /// starts with i not 0 ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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
    /// Each of the five bullet tags has its own damage table, and hits count only while
    /// EnemyKnockBack is false. Every counted hit spawns particles, lowers HP, checks for defeat,
    /// then starts the knockback timer and the fade.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyKnockBack == false)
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
    /// Three level bands, where levels below 5 take the same damage as 5 to 14. At level 3 each hit
    /// takes 1, so the default 65 HP needs 65 hits.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 3;
        }
        else
        {
            actualHP -= 1;
        }
    }
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 5;
        }
        else
        {
            actualHP -= 2f;
        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6;
        }
        else
        {
            actualHP -= 3f;
        }
    }
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 5f;
        }
    }
    /// <summary>
    /// The heaviest table: at level 17 each hit takes 11, so 65 HP falls to -1 on the sixth hit.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 11f;
        }
        else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 14;
        }
        else
        {
            actualHP -= 9f;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        
        if (actualHP <= 0)
        {
            // The IsInvoking guard stops hits that land during the 0.1 s delay from queuing a
            // second call.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the lines below still run and can read
        // this object's transforms.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 75;
    }
    /// <summary>
    /// Each wait runs only if its flag is true when reached: EnemyOnKnockBack clears after 0.5 s,
    /// then EnemyKnockBack after 1.5 s more.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.5f);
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
        // Sets alpha to 75/255, about 0.29, for 2 s. Each overlapping hit restores full alpha 2 s
        // after its own start, so with hits at 0 s and 1.5 s the sprite is opaque again at 2 s.
        Color nuevoColor = new Color(1f, 1f, 1f, 1f / 1f * 75f / 255f);
        spriteRenderer.color = nuevoColor;
        yield return new WaitForSeconds(2f);
        Color nuevoColor2 = new Color(1f, 1f, 1f, 1);
        spriteRenderer.color = nuevoColor2;
    }
    // Visual ranges
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green; // Gizmo color
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
