/*
 * Runs one enemy that follows the object tagged Player and fires two-projectile volleys when
 * within rangeAttack. It loses health only to trigger hits tagged BulletGatlingun. Start sets
 * MaxHP from banded player levels and fills the health bar; each FixedUpdate then eases the bar,
 * chases, updates OnRange and facing, and tries a volley. A hit subtracts PLDamage, and CheckHP
 * either plays the damage sound or schedules EnemyDefeat. EnemyDefeat spawns particles, may drop
 * an orb or recovery item, and grants experience and points through PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011AV2Script : MonoBehaviour
{
    public float MaxHP = 7;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Phase 0, 1 or 2, stepped by RandomizeDrop; an orb drops only when the enemy dies while it is
    /// 2.
    /// </summary>
    int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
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

    public float PLD;

    /// <summary>
    /// Damage taken per gatling hit, set in EnemyMaxHP as 2 × level + 0.5.
    /// </summary>
    public float PLDamage;

    public float enemySpeed = 3.0f;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 3;
    public float rangePersecution = 5;

    private float inicialSpeed = 2;
    private float speed = 100.0f;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {
        // Scene-wide: turns off collisions between physics layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();
        // Runs after EnemyMaxHP so health starts at the banded maximum; the bar lines below leave
        // the bar full with target fraction 1.
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // enemySpeed is 0 while EnemyOnKnockBack is true, which lasts 0.1 s after each hit, and 3
        // otherwise.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // No chasing while a volley's Attack flag is set (3 s) or while PlayerScript.ToEvent is
        // not 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // A distance exactly equal to rangeAttack, or below it while ToEvent is not 0, leaves
        // OnRange unchanged.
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



        // The x scale turns the sprite toward the player; the static faceLeft is shared by all
        // instances.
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

        Attacking();
        // Started every step; only a coroutine started while i is 0 advances it, so i is 2 for
        // about two of every four seconds.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second projectile comes 0.5 s later via Invoke by method name; CanAttack frees
            // movement at 0.5 s and clears Attack at 3 s.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only gatling bullets hurt this enemy, at most once per 0.3 s, because OutOfKnockBack
        // holds EnemyKnockBack that long; hit particles appear at the bullet's own transform.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        // Clamping to 0 happens in the next EnemyHPController call, so the fraction sent here can
        // be negative on a killing hit.
        actualHP -= PLDamage;
        RefreshHP((actualHP / MaxHP));
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Defeat runs 0.1 s later through Invoke by name; hits the enemy survives play
            // soundDamage instead.
            Invoke("EnemyDefeat", .1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Moves up to speed × fixed step per call (2 with the default 0.02 s step), enough to
            // cover the whole bar at once.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }


    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the code below still runs.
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


        // Each defeat grants 15 LevelExp and 12 LevelPoints on PlayerScript.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12f;

    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // (PLDamage + 0.5) is 2 × level + 1, and the bands are contiguous, so every player level
        // sets MaxHP. Level 3 gives 7 × 10 + 2 = 72, which with 6.5 per hit dies on the 12th
        // gatling hit. Level 12 gives 25 × 7 + 2 = 177, and level 25 gives 51 × 2 + 2 = 104.
        PLDamage = PLD * 2 + 1.0f - .5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 10 + 2;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 9 + 2;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 2;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 2;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 2;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 2;
        }
    }


    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack (0.1 s) stops movement; EnemyKnockBack (0.3 s) blocks further gatling
        // hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;

    }
    IEnumerator ChangeColorEnemy()
    {
        // Tinted for 0.1 s, then partly transparent white for 0.1 s, then opaque white.
        Color RedColor = new Color(1, 1, 0.666666687f, 1);
        spriteRenderer.color = RedColor;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }
    void OnDrawGizmos()
    {
        // Editor circles for the vision, close, attack and persecution ranges.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }

}
