/*
 * Drives an enemy that chases the player, fires one projectile per 2 s cooldown and loses fixed
 * amounts of health to tagged projectiles. Start adds the enemy to
 * StageTimeScript.NoEnemiesOnField, picks MaxHP from the player's level and fills the health bar;
 * EnemyDefeat subtracts it from that count again. Each physics step updates the bar, moves toward
 * the player, sets the Move animation flag, faces the player and triggers attacks. Hits cause
 * knockback, a colour flash and, at zero health, a delayed defeat with drops and rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A3Script : MonoBehaviour
{
    private Transform player;

    public float enemySpeed = 3f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float rangePersecution = 6.5f;
    public float MaxHP = 40f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private float inicialSpeed = 2;
    private float speed = 100f;

    /// <summary>
    /// Drop timer state cycled by RandomizeDrop through 0, 1 and 2 over 4 s; an orb drops only if
    /// defeat happens while it is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is static and shared by every instance of this class; OnRange and Attack belong to
    /// each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;
    public float actualHP;

    public Transform EnDefPartic;
    public Transform PointImpact, SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Incremented here and decremented in EnemyDefeat, so the stage counter includes this
        // enemy from spawn until its defeat.
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField + 1;
        // Runs before actualHP is set, since it may replace MaxHP.
        EnemyMaxHP();
        // Disables collisions between layers 9 and 10 globally, not just for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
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

        // Knockback zeroes movement speed for this step; otherwise 3 is used.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        // This chase has no Attack check, so the enemy keeps closing in while its attack cooldown
        // runs.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }

        // Between rangeClose and rangePersecution while knocked back or during an event, Move
        // keeps the true value set at the start of the step.
        if (playerPos > rangePersecution)
        {
           animator.SetBool("Move", false);
        }

        // Inside rangeClose the Move flag ends false for this step; the enemySpeed written here is
        // replaced from the knockback flag before the next move.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3f;
        }

        // Attacks are triggered straight from the distance check; OnRange is not consulted.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // Scale 1 faces left and -1 on x mirrors the sprite, with the canvas x scale taking the
        // same sign at 0.2. Equal x values leave the facing unchanged.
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
 
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Attack is set before firing, so the check in FixedUpdate cannot start another attack until
    /// CanAttack clears it 2 s later. One projectile spawns alongside the E07ATrigger animation.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    void CheckMoving()
    {
    }

    /// <summary>
    /// Advances i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s; a run
    /// started while i is not 0 ends at once.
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
    /// The gatling branch checks EnemyKnockBack, which lasts 0.3 s, and spawns particles at the
    /// bullet. Every other tag checks EnemyOnKnockBack, which lasts 0.1 s, and spawns at
    /// PointImpact.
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
    /// Damage per tag is fixed: Bullet and gatling 12, BulletB 14, C 23, D 30, E 35, Grenade 25,
    /// Splash 22. Example at level 10 with MaxHP 26: one Bullet leaves 14 health and a fill target
    /// of about 0.54, and a third Bullet takes health to -10 and triggers defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 12f;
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
        actualHP -= 14f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 23f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 30f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 35f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// enemyDefeated is static and shared. At zero or below, EnemyDefeat is scheduled 0.1 s later;
    /// otherwise the damage sound plays.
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
    /// Health is clamped to 0..MaxHP here, after the damage methods have already stored a target
    /// from the unclamped value.
    /// </summary>
    void EnemyHPController()
    {
        // At a rate of 100 per second, any step longer than 0.01 s moves the fill the full 0 to 1
        // range, so the bar jumps to the target.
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
    /// Destroy is deferred to the end of the frame, so the spawns below still use this object's
    /// transforms. The enemy awards 25 experience and 30 points and leaves the stage count.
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
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField - 1;
    }

    /// <summary>
    /// Only levels 5, 10, 15, 20 and 25 replace MaxHP, with 25, 26, 35, 42 and 48; any other level
    /// keeps the inspector value, default 40.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 25;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 26;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 35;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 42;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 48;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack, which stops movement and most hits, clears after 0.1 s. EnemyKnockBack,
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
    /// Pale yellow tint for 0.1 s, then partial transparency for 0.1 s, then opaque white again.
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
    /// Editor-only circles for the vision, close and attack ranges.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
