/*
 * Runs one ranged enemy that walks toward a point one unit left of the player and fires a single
 * projectile when within rangeAttack. Start raises StageTimeScript.NoEnemiesOnField, sets MaxHP
 * from the exact player level and fills the health bar; EnemyDefeat lowers that count again. Each
 * FixedUpdate reads the distance to the player, applies knockback speed, moves, faces the player,
 * sets the E014CMove animator flag and tries to attack. Trigger hits subtract a fixed amount of
 * damage per weapon tag and start the knockback and flash coroutines. At zero health they schedule
 * EnemyDefeat, which spawns effects and drops and adds experience and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy with fixed damage per weapon. It counts itself in StageTimeScript.NoEnemiesOnField
/// while alive. Only faceLeft and enemyDefeated are static and shared across instances.
/// </summary>
public class E05EV3AScript : MonoBehaviour
{
    /// <summary>
    /// The default of 175 is always replaced in Start, because every branch of EnemyMaxHP assigns
    /// MaxHP.
    /// </summary>
    public float MaxHP = 175;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// enemySpeed is overwritten on every step with 0, 1.5 or 2.5, so its inspector value does not
    /// last.
    /// </summary>
    public float actualHP, enemySpeed = 2.5f, standardSpeed = 2.5f, rangeVision = 6f;
    public float DropRecovery;
    public float[] RandomDrop;
    private int i;
    /// <summary>
    /// In this class the chase is gated by rangeVision; rangePersecution only appears as a gizmo.
    /// </summary>
    public float rangeClose = 1f, rangeShoot = 1f, rangeAttack = 2.5f, playerPos, rangePersecution = 3.5f;
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    private float inicialSpeed = 2f, speed = 100;
    /// <summary>
    /// EnemyPos is the position at the last shot; EnemyPosMove is the end position of the previous
    /// step.
    /// </summary>
    public Vector2 EnemyPos, EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Counts this enemy as alive; EnemyDefeat subtracts it again.
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField + 1;

        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP is copied from MaxHP.
        EnemyMaxHP();

        // This sets a scene-wide Physics2D rule: layers 9 and 10 stop colliding for all objects.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        // The round trip through Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        // A Player-tagged object must exist, or reading .transform on the null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The bar ends at 1 because actualHP equals MaxHP at this point.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // This runs every physics step, so while both flags are 1, standardSpeed drops by 1 on
        // each step. The other two branches leave it unchanged.
        if (GameStatusScript.EnemySpeedPurchased == 1f && GameStatusScript.ItemFSelected == 1f)
        {
            standardSpeed -= 1;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 1f && GameStatusScript.ItemFSelected == 0f)
        {
            standardSpeed -= 0;
        }
        else if (GameStatusScript.EnemySpeedPurchased == 0f)
        {
            standardSpeed -= 0;
        }

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback freezes movement for its 0.1 s. Otherwise the purchase flag chooses between
        // 1.5 and the normal 2.5.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            if (GameStatusScript.EnemySpeedPurchased == 1f)
            {
                enemySpeed = 1.5f;
            }
            else
            {
                enemySpeed = 2.5f;
            }
        }

        //PERSEGUIR
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The target is one unit left of the player's x. The chase needs CanMove, so it halts
            // for 0.5 s after each shot and resumes while Attack is still true. One step moves at
            // most 2.5 × 0.02 = 0.05 units.
            Vector2 target = new Vector2(player.position.x - 1, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        //ATAQUE
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With ToEvent not 0 and the player between rangeClose and rangeAttack, no branch runs
            // and OnRange keeps its last value. The animator write in the third branch is
            // overwritten by the checks further down.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        // When both x values are equal, the facing and the static faceLeft stay unchanged.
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

        // EnemyOnMove is only set to 1 here, and only Attacking sets it back to 0. The CanMove and
        // range checks below run later, so they decide the final animator value.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1f;
        }
        if (EnemyOnMove == 1f)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }
        if (CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }
        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);

        }
        // After these checks, E014CMove is false within rangeClose or at or beyond rangeVision,
        // and otherwise equals CanMove. For example, at distance 3 it is false during the 0.5 s
        // after a shot.
        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
                
        EnemyHPController();   
        // A new coroutine starts every step; those started while i is not 0 end immediately.
        StartCoroutine(RandomizeDrop());

        // When a shot fires, Attacking sets E014CMove to false itself, and that value holds until
        // the next step's checks.
        Attacking();

        // Saved for the next step's comparison with EnemyPos.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);

        EnemyOnMovefloat = EnemyOnMove;
    }

    /// <summary>
    /// Fires one projectile, records the firing position in EnemyPos and clears EnemyOnMove; Attack
    /// blocks another shot until CanAttack clears it.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0f;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
              StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Movement returns after 0.5 s, and the next shot is possible 3 s after this one.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run sets i to 1 after 1 s, to 2 after 1 more second, and back to 0 after 2 more seconds;
    /// EnemyDefeat reads i to decide on the orb.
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
    /// Each tag block spawns particles, subtracts damage, checks health, then starts knockback and
    /// the flash. Gatling particles spawn at the bullet; the others spawn at PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// With the common MaxHP of 42, two standard hits go 42 → 20 → -2 and trigger defeat; at 62
    /// (level 25) it takes three hits: 62 → 40 → 18 → -4.
    /// </summary>
    public void DownHP()   //STANDRD BULLET
    {
        actualHP = actualHP - 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()   //GRENADE
    {
        // Fixed damage: at MaxHP 42, two grenades (56) defeat the enemy.
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()   //SPLASH
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()   //BULLET B
    {
        actualHP = actualHP - 31;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()   //BULLET c
    {
        actualHP = actualHP - 40;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()   //BULLET d
    {
        actualHP = actualHP - 47;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()   //BULLET e
    {
        // The strongest fixed hit; a single one clears MaxHP 42.
        actualHP = actualHP - 52;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat is scheduled 0.1 s later through Invoke; the damage sound plays only when health
    /// stays above 0.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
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

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the lines below still run. A defeat adds 15
    /// experience and 10 score and removes this enemy from NoEnemiesOnField.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if the RandomizeDrop cycle has i at 2 when defeat runs.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 10;

        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField - 1;
    }

    /// <summary>
    /// Only exact levels match. Level 7 and level 30 both fall to the else branch and get 42.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 42;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 47;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62;
        }
        else
        {
            MaxHP = 42;
        }
    }

    /// <summary>
    /// Per-enemy windows: 0.1 s for most weapons and 0.3 s for the gatling gun.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.10f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.20f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite for 0.1 s, then makes it semi-transparent white for 0.1 s, then restores
    /// full white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Yellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = Yellow;
        yield return new WaitForSeconds(0.1f);
        Color Y = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = Y;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = Normal;

    }

    /// <summary>
    /// Editor-only wire circles for the four ranges around the enemy.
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
