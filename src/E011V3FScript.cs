/*
 * Drives one 2D enemy that chases the player, fires projectiles when close enough, takes damage
 * from tagged trigger colliders and removes itself when its HP runs out. Start scales MaxHP and
 * per-hit damage from the static PlayerScript.PlayerLevel and fills the HP bar, then FixedUpdate
 * moves, turns and attacks on each physics step. A hit lowers actualHP, stores the new fraction
 * through RefreshHP, and starts the knockback and flash coroutines, while EnemyHPController eases
 * the bar toward that fraction. EnemyDefeat adds player experience and score through
 * PlayerScript's static fields and may spawn drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class E011V3FScript : MonoBehaviour
{
    /// <summary>
    /// Set by tag lookup in Start and read on every FixedUpdate, so the scene needs an object
    /// tagged "Player" when this enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Only RandomizeDrop changes this, stepping it through 1, 2 and back to 0; EnemyDefeat spawns
    /// OrbePrefab only when it equals 2 at that moment.
    /// </summary>
    int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this is exactly 1, and nothing in this class
    /// assigns it.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;
    /// <summary>
    /// Holds a distance, not a position: the gap between the player and this rigidbody, recomputed
    /// on each FixedUpdate.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every live instance of this class reads and writes
    /// the same values. The other flags are per instance, so a hit or an attack on one enemy stops
    /// or blocks only that enemy.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s (see OutOfKnockBack). The
    /// first stops chasing and blocks most bullet tags, while the second blocks only
    /// "BulletGatlingun", which therefore has a longer immunity window.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    float inicialSpeed = 2f;

    /// <summary>
    /// Rate for the HP bar's MoveTowards: with a 0.02 s step it allows 2 units per step, more than
    /// the whole 0 to 1 fill range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100f;

    public float PLD;
    /// <summary>
    /// Per-hit base damage, 2 * level + 0.5, for example 10.5 at level 5.
    /// </summary>
    public float PLDamage;

    /// <summary>
    /// Overwritten with 0 or 3 on every FixedUpdate, so any value set in the Inspector is replaced.
    /// </summary>
    public float enemySpeed = 3f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// The chase starts within rangePersecution, and rangeAttack decides OnRange.
    /// </summary>
    public float rangePersecution = 5f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float actualState; // 0=0hp 1=100hp

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // This call changes the global physics settings, so layers 9 and 10 stop colliding for
        // every object in the scene, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so each new enemy's Start resets it for all instances.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // FindGameObjectWithTag returns null when no object has the tag, and reading .transform
        // then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP here, so the bar starts full and matches actualState, and
        // EnemyHPController leaves it alone until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos, since it is positioned in world space
        // every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Enemy Move

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        // The chase needs all four conditions: player within rangePersecution, no knockback, no
        // attack cycle running, and PlayerScript.ToEvent at 0. MoveTowards caps each step at
        // enemySpeed * deltaTime, for example 3 * 0.02 = 0.06 units, and never moves past the
        // player's position.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        // At exactly rangeAttack none of the branches match, so OnRange keeps its previous value.
        // It also keeps its value when ToEvent is nonzero and the distance lies between rangeClose
        // and rangeAttack.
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
        
        // When both x values are equal, neither branch runs and the facing stays as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        // Called every step, but it acts only when OnRange is true and no attack cycle is running.
        Attacking();

        StartCoroutine(RandomizeDrop());
        int r = Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            // Attack stays true for 3 s (0.5 + 2.5 in CanAttack), so each enemy fires at most one
            // volley of two projectiles per 3 s: one now and one 0.5 s later.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its string name, so renaming SpawnProjectil stops the
            // second shot without any compile error.
            Invoke("SpawnProjectil", 0.5f);


            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// The check on i happens only when a run starts, and one run is started on every FixedUpdate.
    /// A run that passes the check sets i to 1, 2 and 0 after waits of 1, 1 and 2 seconds. Whether
    /// a defeat drops an orb therefore depends on where this timing cycle stands, not on a random
    /// number.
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
    /// Each tag is tested on its own. Per hit, Bullet deals PLDamage, BulletB and BulletD deal
    /// PLDamage + 3, BulletC PLDamage + 2, BulletE PLDamage + 6, Grenade a flat 12 and Splash a
    /// flat 9. In every case damage and CheckHP run before OutOfKnockBack raises the flags that
    /// block the following hits.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Only this tag spawns hit particles at the bullet's own position; the other tags use
            // PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // A flat amount that does not scale with player level, unlike the PLDamage-based hits.
        actualHP -= 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat runs 0.1 s later and is called by name through Invoke.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target fraction. The bar moves toward it in EnemyHPController on later
        // FixedUpdates.
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // The clamp runs on the next FixedUpdate, not at the moment of damage, so actualHP can be
        // briefly negative and RefreshHP can receive a fraction below 0.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns below can still read this
        // object's child transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 20 experience and 36 score to PlayerScript's static totals.
        PlayerScript.PlayerExp += 20f;
        PlayerScript.Score += 36f;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Gives 2 * level + 0.5. At level 10 that is 20.5, so MaxHP = (20.5 + 0.5) * 6 + 50 = 176.
        // Only levels 5, 10, 15, 20 and 25 set MaxHP; at any other level MaxHP keeps its Inspector
        // value.
        PLDamage = (PLD * 2f) + 1f - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 6f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // Both flags rise together; EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack 0.2 s
        // after that.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite shows a yellow tint (blue at 170/255) for 0.1 s, then white at alpha 180/255
        // for 0.1 s, then returns to opaque white.
        Color colorDamage = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = colorDamage;
        yield return new WaitForSeconds(0.1f);
        Color colorDamage2 = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = colorDamage2;
        yield return new WaitForSeconds(0.1f);
        Color colorNormal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorNormal;
    }

    void OnDrawGizmos()
    {
        // Draws the ranges as circles around the enemy in the editor only, with no effect on
        // gameplay.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
