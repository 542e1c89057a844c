/*
 * Controls one ranged enemy. Start registers it in StageTimeScript.NoEnemiesOnField, picks MaxHP
 * from PlayerScript.PlayerLevel and fills the health bar. FixedUpdate moves the bar toward the
 * current health ratio, fires a projectile on a 2 s cooldown when the player is inside
 * rangeAttack, and flips to face the player. OnTriggerEnter2D maps each weapon tag to a damage
 * amount, applies it, and starts immunity and flash coroutines. CheckHP then plays the hurt sound
 * or delays EnemyDefeat by 0.1 s, which spawns particles and drops, rewards the player and
 * unregisters the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E07A3Script : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// EnemyMaxHP overwrites this in Start, so this initial value never reaches the spawned health.
    /// </summary>
    public float MaxHP = 29;
    float inicialSpeed = 2f;
    /// <summary>
    /// Units of fill per second. With a 0.02 s fixed step the move per step is 2, more than the
    /// full 0 to 1 range, so the bar lands on its target in a single step.
    /// </summary>
    float speed = 100;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    Transform player;

    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1, 2, 0. An orb spawns on defeat only while it
    /// is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// Shared by every instance, so it reflects whichever enemy updated last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;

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

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    void Start()
    {
        // Undone by the decrement at the end of EnemyDefeat.
        StageTimeScript.NoEnemiesOnField += 1;
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        // Applies to the whole scene's 2D collision matrix: objects on layers 9 and 10 stop
        // colliding with each other everywhere.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Example: at level 3 MaxHP is 36, so actualHP is 36 and the target ratio is 1.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static and shared by every E07A3Script instance; the other flags belong to
        // each enemy, so a spawn resets only its own.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These steps leave the fill and actualState both at actualHP / MaxHP, which equals 1 on
        // spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        //Move
        animator.SetBool("Move", true);

        // MaxHP is written to the label on every step.
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Moves the bar toward its target and keeps actualHP within 0..MaxHP.
        EnemyHPController();

        // Places the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Uses the Rigidbody2D position, not the transform position.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (playerPos <= rangeAttack)
        {
            // Attack belongs to this enemy, so only its own cooldown blocks its firing. Firing
            // also waits until PlayerScript.ToEvent is 0.
            if (Attack == false && PlayerScript.ToEvent == 0)
            {
                Attacking();
            }
        }
        // Equal x positions leave scale and faceLeft unchanged.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // Starts another RandomizeDrop every fixed step. Only coroutines started while i is 0 wait
        // and move i on; the others end immediately.
        StartCoroutine(RandomizeDrop());
        // The int overload of Random.Range excludes its maximum, so values run from 0 to
        // RandomDrop.Length - 1. The result only goes into test.
        int rndmNumber = UnityEngine.Random.Range(0, RandomDrop.Length);
        test = rndmNumber;

    }
    void Attacking()
    {
        // Raised before spawning so the following steps skip firing. CanAttack lowers it after 2
        // s, limiting this enemy to one shot per 2 s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");

        // The projectile spawns at ProjectilSpawn's position and rotation, and the reference is
        // not kept.
        GameObject insParticle;
        insParticle = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

        StartCoroutine(CanAttack());

    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    /// <summary>
    /// i goes from 0 to 1 after 1 s, to 2 after 1 s more, then back to 0 after a further 2 s. A
    /// defeat during the roughly 2 s that i holds 2 drops the orb.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits use the longer 0.3 s EnemyKnockBack gate and place particles where the
        // bullet is. The other tags use the 0.1 s EnemyOnKnockBack gate and PointImpact.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                // Damage is applied before CheckHP tests it, and the immunity flags rise
                // afterwards.
                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        // Amounts per tag: gatling 18, Bullet 18, BulletB 25, BulletC 34, BulletD 39, BulletE 45,
        // Grenade 20, Splash 18.
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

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

                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPS();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }
    /// <summary>
    /// Each DownHP variant subtracts a fixed value and hands the new ratio to RefreshHP. HP may
    /// drop below 0 until EnemyHPController clamps it. Example: with MaxHP 42, a BulletE hit gives
    /// -3 and a ratio just under 0, so CheckHP schedules defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 18f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 18f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - 25f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 34f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 39f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 45f;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The level ranges do not overlap: under 5 gives 36, 5 up to 10 gives 37, 10 up to 15 gives
    /// 39, 15 up to 20 gives 42, 20 up to 25 gives 47, and 25 or more gives 49.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 36;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = 37;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = 39;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = 42;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = 47;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 49;
        }
    }
    public void CheckHP()
    {

        // Writes false to the shared static flag on every check, before testing health.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat runs by name 0.1 s later, after the hit particles and flash have begun.
            // When health is at or below zero, the hurt sound is skipped.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Stores the target ratio only. The bar follows it in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        // MoveTowards stops exactly at actualState and never overshoots it.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }
    public void EnemyDefeat()
    {
        // The object is removed at the end of the frame, so the drops and score updates below
        // still execute.
        Destroy(gameObject);

        GameObject insParticle;
        insParticle = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // Drops the orb only while RandomizeDrop's counter reads 2.
        if (i == 2)
        {
            GameObject insOrbe;

            insOrbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Spawns the recovery item only when DropRecovery is exactly 1.
        if (DropRecovery == 1)
        {
            GameObject insRecovery;

            insRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Fixed reward for each defeat: 15 experience and 12 points.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    IEnumerator OutOfKnockBack()
    {
        // Per-enemy flags: a hit on this instance blocks further hits on it until they clear at
        // 0.1 s and 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    public float test;

    /// <summary>
    /// Sprite flash: a tint for 0.1 s, then white at partial alpha for 0.1 s, then opaque white.
    /// Overlapping flashes just overwrite the colour.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color c = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = c;

        yield return new WaitForSeconds(0.1f);

        Color o = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = o;

        yield return new WaitForSeconds(0.1f);

        Color h = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = h;
    }


    //Other Inits
    public GameObject CanvasE;
    public Transform CanvasPos;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill set by RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;
    /// <summary>
    /// PLD stores the player level read in Start.
    /// </summary>
    public float PLD, PLDamage;

    /// <summary>
    /// Editor only: draws green circles for the vision, close and attack ranges.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
