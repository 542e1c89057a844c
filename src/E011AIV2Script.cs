/*
 * Drives one ranged 2D enemy on each physics step. It measures the distance to the object tagged
 * Player, walks toward it inside the chase radius, turns to face it, and fires two projectiles
 * half a second apart when it is in attack range. Hit points are scaled from
 * PlayerScript.PlayerLevel at Start. Trigger contacts from tagged shots subtract damage, start a
 * short knockback and a tint flash, and set a target fill that FixedUpdate eases the HP bar
 * toward. At zero HP, EnemyDefeat runs 0.1 s later, spawns effects and drops, and adds to
 * PlayerScript's static totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011AIV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Kept only when PlayerScript.PlayerLevel is not 5, 10, 15, 20 or 25, because EnemyMaxHP
    /// overwrites it at those levels.
    /// </summary>
    public float MaxHP = 7f;

    public float actualHP;
    /// <summary>
    /// Phase counter that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// when it reads 2.
    /// </summary>
    int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 3f;
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    /// <summary>
    /// Radius inside which FixedUpdate moves the enemy toward the player.
    /// </summary>
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Rate of the HP bar easing. At a 0.02 s fixed step it allows 2 per step, which is more than
    /// the whole 0 to 1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every live instance of this class reads and writes
    /// the same values; the other flags belong to each enemy, so a hit freezes only its own chase.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;



    private Transform colPos;

    /// <summary>
    /// PLDamage is the damage of one plain bullet, set in EnemyMaxHP from the player level; the
    /// weapon-specific DownHP methods add flat bonuses to it.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction for the HP bar; RefreshHP sets it and EnemyHPController moves the bar
    /// toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // Changes the global physics settings, so the ignored pair of layers applies to every
        // object on them, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, because it may replace MaxHP from the player level.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);


        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;
        // Throws if no object carries the Player tag, since FindGameObjectWithTag then returns
        // null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HP
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        //HP
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // This distance from the player to the rigidbody feeds every range check below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        // Chasing needs the player in chase range, no knockback, no attack cooldown and
        // PlayerScript.ToEvent at 0. At speed 3 and a 0.02 s step, the body moves 0.06 units
        // toward the player per step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPlayer = new Vector2(player.position.x, player.position.y);
            Vector2 moveToplayer = Vector2.MoveTowards(rb2D.position, targetPlayer, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(moveToplayer);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        // If ToEvent is nonzero inside rangeAttack, or the distance equals rangeAttack exactly,
        // only the third branch can clear OnRange, and only inside rangeClose; otherwise OnRange
        // keeps its last value.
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

        // The body gets a positive x scale when the player is to the left, and the HP canvas gets
        // the opposite sign. With equal x coordinates neither branch runs, and facing stays as it
        // was.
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
        // Starts a RandomizeDrop run on every physics step; runs started while i is nonzero end at
        // once.
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack stays true for three seconds until CanAttack clears it, which blocks new volleys
        // and also stops the chase in FixedUpdate for that long.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            // The first projectile spawns now and the second half a second later via
            // SpawnProjectil, each from ProjectilSpawn's pose at the moment it is made.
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
    /// CanMove returns after 0.5 s, matching the second shot; Attack clears 2.5 s later, 3 s after
    /// the volley began.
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
        // Each run waits 1 s and sets i to 1, waits 1 s and sets 2, then waits 2 s and sets 0, so
        // the orb drop depends on where in this cycle the kill lands.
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
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling shots are gated by EnemyKnockBack, which lasts 0.3 s, while every other tag
        // below is gated by EnemyOnKnockBack, which lasts 0.1 s. The gatling spark spawns at the
        // shot's own transform rather than at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Order is damage, then the death check, then knockback and flash; CheckHP reads
            // actualHP after the subtraction, so the killing hit still starts both coroutines.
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

        if (col.tag == "BulletB" && !EnemyOnKnockBack)//Pistoles
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)//Ametralladora
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)//RayosDelSol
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

        if (col.tag == "Grenade" && !EnemyOnKnockBack)//Granada
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)//Splash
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
    public void DownHP()
    {
        // At player level 5 PLDamage is 10.5, so a level-5 enemy with 45 HP takes five plain
        // bullets: 3 HP left after four, -7.5 after the fifth.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Flat damage that does not depend on player level.
        actualHP -= 25f;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22f;//Splash count;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        // At level 5 this is 10.5 + 12 = 22.5, so two hits empty a 45 HP bar.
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


    public void CheckHP()
    {
        // Clears the static flag, which every instance shares.
        enemyDefeated = false;

        // At zero or below, EnemyDefeat runs 0.1 s later; above zero, the damage clip plays
        // instead.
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
    /// The fraction passed to RefreshHP is computed before the clamps below, so it can be negative;
    /// Unity UI keeps Image.fillAmount within 0 to 1.
    /// </summary>
    private void EnemyHPController()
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

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the lines after it still run and can
        // read this object's transforms.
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

        // Each kill adds 15 experience and 12 points to PlayerScript's static totals.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        // PLDamage = 2 × level + 0.5, e.g. 10.5 at level 5. Each MaxHP below is 3 × (PLDamage +
        // 0.5) plus a bonus that shrinks with level, giving 45, 73, 102, 130 and 159 at levels 5,
        // 10, 15, 20 and 25.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 6;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack covers the first 0.1 s, stopping the chase and most hits; EnemyKnockBack
    /// covers 0.3 s and blocks gatling hits.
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

    IEnumerator ChangeColorEnemy()
    {
        // Hit flash lasting 0.2 s: a yellow tint, then white at about 71% alpha, then opaque
        // white.
        Color ilumPink = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = ilumPink;
        yield return new WaitForSeconds(0.1f);
        Color normPink = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = normPink;
        yield return new WaitForSeconds(0.1f);
        Color normWhite = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = normWhite;
    }

    void OnDrawGizmos()
    {
        // Draws three of the radii; rangePersecution, which gates the chase, is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
