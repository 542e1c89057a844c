/*
 * Drives one ranged enemy that chases the player, fires projectiles in pairs and loses health to
 * tagged projectiles. Start derives damage taken and maximum health from the player's level. Each
 * physics step then measures the distance to the player, moves toward it, turns to face it and
 * starts an attack when in range. Trigger hits subtract health and start a short knockback and
 * colour flash. At zero health, EnemyDefeat destroys the object, may spawn drops and credits the
 * player's static experience and points, while a health bar eases toward the fraction that
 * RefreshHP stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A2V2Script : MonoBehaviour
{
    private Transform player;

    public float MaxHP = 7;

    public float enemySpeed = 3.5f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private float inicialSpeed = 2;
    /// <summary>
    /// Rate per second at which the health bar fill moves toward its target; because the fill spans
    /// 0 to 1, any step longer than 0.01 s reaches the target at once.
    /// </summary>
    private float speed = 100f;
    public float actualHP;

    /// <summary>
    /// Drop timer state cycled by RandomizeDrop: 0, then 1 after 1 s, 2 after another 1 s, back to
    /// 0 after 2 s more. EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// EnemyDefeat spawns a recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this script shares one value; OnRange and Attack
    /// are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;

    public Transform EnDefPartic;
    public Transform PointImpact, SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    /// <summary>
    /// enemyDefeated is static as well. The knockback flags are per enemy: a hit pauses movement
    /// and blocks further hits for that instance only.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    /// <summary>
    /// PLD copies the player's level; PLDamage, derived from it in EnemyMaxHP, is the damage of a
    /// plain bullet and the base for the B to E bullets.
    /// </summary>
    public float PLD, PLDamage;

    public bool CanMove;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    // Start is called before the first frame update
    void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, since it may replace MaxHP.
        EnemyMaxHP();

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
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * this.speed);

        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback zeroes the speed used by this step's movement; otherwise it is reset to 3,
        // which is the speed movement uses.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        // Chases only within rangePersecution, outside knockback, while no attack cooldown runs
        // and while PlayerScript.ToEvent is 0, so the enemy stands still through each 3 s attack
        // cycle.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The value set here is what enemySpeed holds between steps; the next step sets it again
        // from the knockback flag before moving.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // If the distance equals rangeAttack exactly, or ToEvent is nonzero while the player is
        // between rangeClose and rangeAttack, no branch runs and OnRange keeps its previous value.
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

        // Scale 1 faces left and -1 on x mirrors the sprite; the canvas x scale takes the same
        // sign at 0.2. When both x values are equal, neither branch runs and the facing stays as
        // it was.
        if(player.position.x < transform.position.x)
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

        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// One projectile spawns now and a second 0.5 s later through Invoke, then CanAttack times the
    /// recovery.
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
    /// CanMove returns after 0.5 s, matching the second shot, and Attack clears 2.5 s after that,
    /// so attacks start at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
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
    /// Each tag matches one branch. The gatling branch is gated by EnemyKnockBack, which stays set
    /// for 0.3 s, and spawns particles at the bullet itself. The others check EnemyOnKnockBack, set
    /// for 0.1 s, and spawn at PointImpact.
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
    }

    /// <summary>
    /// Example at player level 5: PLDamage is 10.5 and MaxHP is 45, so a plain bullet leaves 34.5
    /// health and a fill target of about 0.77, while BulletB removes 22.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 22f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// enemyDefeated is static, so this write is seen by every instance. At zero or below,
    /// EnemyDefeat runs 0.1 s later; otherwise the damage sound plays.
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

    /// <summary>
    /// Health is clamped to 0..MaxHP only here, after the damage methods have already stored a fill
    /// target from the unclamped value.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != this.actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * this.speed);
        }

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns below can still read this
    /// object's transforms. Each defeat adds 25 experience and 30 points to the player's static
    /// totals.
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
        PlayerScript.LevelExp = PlayerScript.LevelExp + 25f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 30f;
    }

    /// <summary>
    /// Example: at level 5, PLDamage = 5 * 2 + 1 - 0.5 = 10.5 and MaxHP = (10.5 + 0.5) * 3 + 12 =
    /// 45. Only levels 5, 10, 15, 20 and 25 change MaxHP; any other level keeps the inspector
    /// value, default 7.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 6;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack, which halts movement and most hits, clears after 0.1 s. EnemyKnockBack,
    /// which blocks gatling hits, clears after 0.3 s.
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
    /// Flashes a pale yellow tint for 0.1 s, then partial transparency for 0.1 s, then restores
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color touchEnemyColor = new Color(1f, 1f, .6666667f, 1);
        spriteRenderer.color = touchEnemyColor;

        yield return new WaitForSeconds(0.1f);

        Color enemyDamageColor = new Color(1f, 1f, 1f, .7058824f);
        spriteRenderer.color = enemyDamageColor;

        yield return new WaitForSeconds(0.1f);

        Color enemyOriginalColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = enemyOriginalColor;
    }

    /// <summary>
    /// Draws editor-only circles for the vision, close and attack ranges; rangePersecution, which
    /// gates chasing, is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
