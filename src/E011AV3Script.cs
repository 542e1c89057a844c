/*
 * Runs one ranged enemy that chases the player, fires projectiles when near, takes damage from
 * tagged player shots and dies with drops and rewards. Start derives max HP and base hit damage
 * from PlayerScript.PlayerLevel and sets up the HP bar. FixedUpdate then runs the per-step loop:
 * distance check, chase, range flag, facing, attack and HP-bar easing. OnTriggerEnter2D sends each
 * hit through a DownHP variant, then CheckHP and two timing coroutines, and CheckHP schedules
 * EnemyDefeat once HP reaches zero, which writes experience and points back to PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged chaser whose max HP and per-hit damage scale with PlayerScript.PlayerLevel; faceLeft and
/// enemyDefeated are static and shared by every instance, while OnRange, Attack and the other state
/// flags belong to each enemy, so one instance's hit or attack does not affect the others.
/// </summary>
public class E011AV3Script : MonoBehaviour
{
    public float enemyStandardSpeed = 2.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 3.0f;
    public float rangePersecution = 6.5f;


    private float inicialSpeed = 2.0f;
    private Transform player;

    public SpriteRenderer spriteRenderer;

    //POSES
    public Animator animator;

    //ESTATICAS
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP = 7.0f;
    /// <summary>
    /// Reassigned every FixedUpdate from knockback state and distance, so a value set in the
    /// inspector does not last past the first step.
    /// </summary>
    public float enemySpeed;
    /// <summary>
    /// Speed used in place of enemyStandardSpeed while EnemyOnKnockBack is set or the player is
    /// within rangeClose.
    /// </summary>
    public float closeSpeed;
    /// <summary>
    /// Drop-cycle counter that RandomizeDrop steps 0 to 1 to 2 and back to 0; EnemyDefeat spawns an
    /// orb only while it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    //ETC
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    [Header("Estados")]
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    [Header("Transformar")]
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    [Header("Particulas")]
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Lado Player
    private Transform colPos;
    /// <summary>
    /// Player level copied at Start; PLDamage, the base damage per hit, is derived from it in
    /// EnemyMaxHP.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public UnityEngine.UI.Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// Rate for easing the HP bar toward actualState, the target fill fraction that RefreshHP
    /// stores.
    /// </summary>
    private float speed = 100.0f;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // With the purchase flag at 1 the base speed drops by one (2.0 becomes 1.0 at the
        // default); otherwise it is forced back to 2.0, overriding any inspector value.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }
        else
        {
            enemyStandardSpeed = 2.0f;
        }

        // Turns off physics contacts between layers 9 and 10 for the whole scene, not just this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, since it replaces MaxHP with the level-scaled value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so this clears it for every instance whenever any one of these
        // enemies starts.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;

        Attack = false;

        // Needs an object tagged Player in the scene; without one, reading transform from the null
        // result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        // actualHP equals MaxHP here, so the bar starts full and RefreshHP sets the same target,
        // leaving EnemyHPController nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        // Distance to the player, which drives the chase, speed and range checks below.
        playerPos = Vector2.Distance((Vector2)player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Chasing stops during knockback, during the whole attack cycle (Attack stays true for 3
        // s) and while PlayerScript.ToEvent is nonzero.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 targetEnemyPos = new Vector2(player.position.x, player.position.y);
            Vector2 EnemyPos = Vector2.MoveTowards(rb2D.position, targetEnemyPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(EnemyPos);
        }

        // This runs after the move, so the step above used the knockback-based speed from the
        // lines just before it.
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Example with rangeClose 1 and rangeAttack 3: at 2.5 and ToEvent 0 the flag turns on; at
        // 3.5 it turns off; at 0.5 with ToEvent nonzero it turns off; at exactly 3 it keeps its
        // old value.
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

        // A player directly above or below counts as on the left; the health canvas x scale takes
        // the same sign as the enemy's scale, at 0.2 size.
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        // A new drop coroutine is started every step; it only waits and advances i when it finds i
        // at 0, and returns at once otherwise.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {
        // Fires one projectile now and a second 0.5 s later; Attack blocks further volleys until
        // CanAttack clears it.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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
    /// CanMove is restored after 0.5 s and Attack after 3 s in total, so a new volley can start at
    /// most every 3 s.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// One full cycle takes 4 s: i stays 0 for 1 s, 1 for 1 s, then 2 for 2 s, so an orb drops only
    /// if the enemy dies during that last 2 s window.
    /// </summary>
    private IEnumerator RandomizeDrop()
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


    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated on EnemyKnockBack, which stays set for 0.3 s after a hit; every
        // other tag below is gated on EnemyOnKnockBack, which clears after 0.1 s.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                // Gatling hit particles spawn at the bullet's position; the other tags use the
                // fixed PointImpact.
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        // Each branch follows the same order: particles, damage, CheckHP on the new HP, then
        // knockback and flash coroutines.
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }



        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }



        if (col.tag == "Grenade")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }


    public void DownHP()
    {
        // Damage is PLDamage, recomputed only in EnemyMaxHP; at player level 3 that is 6.5 per
        // hit, about 10 hits for the 64 HP computed there.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and splash damage are flat amounts that do not scale with player level.
        actualHP -= 26f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // The lettered bullet types add a fixed bonus to PLDamage: +2, +3, +5 and +6 for b, c, d
        // and e.
        actualHP -= (PLDamage) + 2.0f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage) + 3.0f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage) + 5.0f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage) + 6.0f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPORIGINAL()
    {
        // Takes a fixed amount by level band, e.g. level 7 loses 12; levels of 30 and above match
        // no band and take nothing, and no RefreshHP call follows.
        if (PlayerScript.PlayerLevel < 5)
        {
            actualHP -= 10;
        }
        else if (5 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 10)
        {
            actualHP -= 12;
        }
        else if (10 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 18;
        }
        else if (15 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 20;
        }
        else if (20 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 25)
        {
            actualHP -= 24;
        }
        else if (25 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 30)
        {
            actualHP -= 35;
        }
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Base damage is 2 × level + 0.5, so PLDamage + 0.5 below equals 2 × level + 1.
        PLDamage = (PLD * 2.0f) + 1.0f - 0.5f;

        // Higher bands use smaller multipliers: level 3 gives 7 × 9 + 1 = 64 HP, level 12 gives 25
        // × 6 + 1 = 151, level 25 gives 51 × 2 + 1 = 103.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 1.0f;

        }
        else if (5 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 1.0f;
        }
        else if (10 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 1.0f;
        }
        else if (15 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 1.0f;
        }
        else if (20 <= PlayerScript.PlayerLevel && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1.0f;
        }
        else if (25 <= PlayerScript.PlayerLevel)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1.0f;
        }
    }


    //HP TOP
    public void CheckHP()
    {
        enemyDefeated = false;
        // Defeat is delayed 0.1 s through Invoke; above zero only the damage sound plays.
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
        // With speed 100 the step is 100 × deltaTime, which reaches 1 for any deltaTime of 0.01 or
        // more, so the bar usually reaches its target in one step.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // HP is clamped to the range 0 to MaxHP here, after RefreshHP has already received the
        // unclamped fraction.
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
        // Unity carries out Destroy at the end of the frame, so the spawns and rewards below still
        // run.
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

        // Each defeat grants 35 experience and 22 level points through PlayerScript's static
        // fields.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 35f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 22f;
    }

    /// <summary>
    /// Sets both knockback flags at once, then clears EnemyOnKnockBack after 0.1 s and
    /// EnemyKnockBack after 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(.2f);

        EnemyKnockBack = false;


    }

    /// <summary>
    /// Flashes the sprite with lowered blue for 0.1 s, then semi-transparent white for 0.1 s, then
    /// restores opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Color1 = spriteRenderer.color;
        Color1 = new Color(1f, 1f, 0.6666667f, 1.0f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(.1f);
        Color Color2 = spriteRenderer.color;
        Color2 = new Color(1f, 1f, 1.0f, 0.7058824f);
        spriteRenderer.color = Color2;
        yield return new WaitForSeconds(.1f);
        Color Color3 = spriteRenderer.color;
        Color3 = new Color(1f, 1f, 1f, 1.0f);
        spriteRenderer.color = Color3;
    }

    /// <summary>
    /// Draws the four range radii around the enemy in the editor Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, this.rangePersecution);
    }
}
