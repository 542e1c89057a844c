/*
 * Runs one enemy per instance. Every fixed step it updates the floating HP bar and measures its
 * distance to the Player-tagged object. It moves toward that object within chase range, faces it,
 * and starts a two-projectile volley once close enough. Tagged projectiles entering its trigger
 * subtract level-scaled damage, open a brief knockback window that filters later hits, and tint
 * the sprite. When HP reaches zero the object is destroyed 0.1 s later and grants experience,
 * score and possible drops. Start has to run first, because it locates the player and derives
 * MaxHP from PlayerScript.PlayerLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles 0.5 s apart when
/// within rangeAttack, and drops rewards on defeat. The bool state flags belong to each enemy,
/// except faceLeft and enemyDefeated, which are static and shared by every instance of this class.
/// </summary>
public class E011V3MScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1 and 2; the orb drop in EnemyDefeat needs it to
    /// be 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Checked against 1 when the enemy dies to spawn the recovery item; nothing in this class
    /// assigns it, so the Inspector value applies.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;


    public float playerPos, enemySpeed = 3f, rangeVision = 6f, rangeClose = 1f, rangeShoot = 1.5f, rangeAttack = 2.5f, rangePersecution = 5f;
    /// <summary>
    /// Per instance: a knockback or attack on one enemy pauses movement and firing for that enemy
    /// only. faceLeft and enemyDefeated stay static and shared.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Fill rate for the HP bar, used as Time.deltaTime * 100. At the default 0.02 s fixed step
    /// that allows 2 units per step, so the 0 to 1 bar snaps to its target at once.
    /// </summary>
    private float speed = 100f;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    /// <summary>
    /// PLD mirrors the player level, and PLDamage is the per-hit base damage that EnemyMaxHP
    /// computes from it.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fraction the bar is heading toward, actualHP / MaxHP; Start and RefreshHP are the only
    /// writers.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Disables collisions between layers 9 and 10 globally, repeated by each enemy that
        // spawns.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Every later fill fraction divides by MaxHP, so it has to be above zero here.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // The flag is static, so this spawn clears it for all enemies of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if nothing is tagged Player, and FixedUpdate relies on this reference each step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // Leaves the bar full, because actualHP equals MaxHP at this point.
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        #region HP Bar

        EnemyMaxHPtext.text = MaxHP.ToString();
        // Moves the bar toward actualState and clamps actualHP to 0..MaxHP before the movement
        // logic runs.
        EnemyHPController();

        // Holds the HP canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        #endregion

        // This distance feeds every range test below. At 2.0, for instance, the player is inside
        // rangeAttack (2.5) and also inside rangePersecution (5).
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        // Chases only while not knocked back, not attacking, and while ToEvent is 0. The move uses
        // the speed just set, 3 units/s, which is about 0.06 units per 0.02 s step, applied
        // through Rigidbody2D.MovePosition.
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

        // OnRange turns true under rangeAttack outside events, and false past rangeAttack or
        // inside rangeClose. If an event is running and the distance lies between rangeClose and
        // rangeAttack, nothing assigns it; at ToEvent 1 and distance 2.0 it keeps its previous
        // value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        #region OnRange Faster
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }
        #endregion

        // Turns the body toward the player through the sign of its x scale and sets the HP canvas
        // x scale to the opposite sign. When the x positions are equal, neither branch runs and
        // the old facing remains.
        if (player.position.x < transform.position.x) //enemigo mira a la izq.
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x) //enemigo mira a la der.
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Attacking depends on this step's OnRange, so it must stay after the range tests.
        Attacking();
        // A new RandomizeDrop run starts each step, but only a run that begins while i is 0
        // changes anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Spawns one projectile immediately and a second after 0.5 s via Invoke by name, so renaming
    /// SpawnProjectil silently drops that second shot. CanAttack holds Attack true for 3 s, which
    /// limits volleys to one per 3 s and halts the chase meanwhile.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Measured from the start of a volley, CanMove returns to true at 0.5 s, alongside the second
    /// shot, and Attack clears at 3.0 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, then to 2 after 1 s more, then back to 0 after another 2 s; a
    /// defeat during the final 2 s window spawns the orb.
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
    /// Every tag branch places hit particles, applies its own damage, tests for defeat, then starts
    /// knockback and the tint. BulletGatlingun is blocked by EnemyKnockBack, which lasts 0.3 s, and
    /// uses the projectile's own position. All other tags are blocked by EnemyOnKnockBack, which
    /// lasts 0.1 s, and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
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

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    #region EnemyHP CheckHP

    public void DownHP()
    {
        // Subtracts PLDamage, which is 20.5 at level 10.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and Splash hits subtract fixed amounts, 12 and 9, whatever the player's level.
        actualHP = actualHP - 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // The lettered bullets add a fixed bonus to PLDamage: 3 for B and D, 2 for C, and 6 for E.
        // At level 5 a BulletB hit deals 10.5 + 3 = 13.5, so a 127 HP enemy falls on the tenth
        // such hit.
        actualHP = actualHP - PLDamage - 3f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - PLDamage - 2f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - PLDamage - 3f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - PLDamage - 6f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Tests the unclamped value straight after the hit, so any overkill still counts. Defeat is
    /// scheduled 0.1 s later, and the damage sound plays only on hits the enemy survives.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only records the target fraction; the bar catches up on the next FixedUpdate.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    #endregion

    void EnemyHPController() //rango de vida del enemigo
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // The clamp applies a step after the damage, so actualHP can sit below zero in between.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    #region EnemyDestroyed

    /// <summary>
    /// Destroy is deferred until the frame ends, so the particles, drops and rewards below are
    /// still processed. The orb spawns only while i is 2. Each kill adds 20 to
    /// PlayerScript.PlayerExp and 36 to PlayerScript.Score.
    /// </summary>
    public void EnemyDefeat()
    {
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
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    #endregion

    /// <summary>
    /// Computes PLDamage = level * 2 + 0.5, then MaxHP = (PLDamage + 0.5) * k + 50, where k is 7,
    /// 6, 5, 3 and 2 for levels 5, 10, 15, 20 and 25. Level 15 gives 31 * 5 + 50 = 205, and level
    /// 20 gives 41 * 3 + 50 = 173. Other levels keep MaxHP as set in the Inspector.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 2 - 1.5f) * 7 + 50);
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 2 - 1.5f) * 6 + 50);
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 2 - 1.5f) * 5 + 50);
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 2 - 1.5f) * 3 + 50);
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 2 - 1.5f) * 2 + 50);
        }
    }

    /// <summary>
    /// Movement and most hit tags are blocked for 0.1 s; gatling hits stay blocked until 0.3 s. A
    /// second hit inside that time starts another run, and the earlier run's timers can still clear
    /// the flags first.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite yellowish (blue at 170/255) for 0.1 s, then shows it white at 180/255 alpha
    /// for 0.1 s, then restores opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color FirstColor = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = FirstColor;

        yield return new WaitForSeconds(0.1f);
        Color SecondColor = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = SecondColor;

        yield return new WaitForSeconds(0.1f);
        Color FinalColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = FinalColor;
    }

    /// <summary>
    /// Draws green wire circles in the editor so the ranges can be checked visually.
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
