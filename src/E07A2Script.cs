/*
 * Runs one ranged enemy from spawn to defeat. On spawn it counts itself into
 * StageTimeScript.NoEnemiesOnField and sizes its health from PlayerScript.PlayerLevel. Each
 * physics step it moves its world-space health bar, fires a projectile when the player is within
 * rangeAttack, and turns toward the player. A trigger hit from a tagged player weapon subtracts a
 * fixed amount for that tag and starts short hit-immunity and colour-flash coroutines. CheckHP
 * then either plays the damage sound or schedules EnemyDefeat, which spawns particles and optional
 * drops, adds experience and points to PlayerScript's static counters, and counts the enemy back
 * out of the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E07A2Script : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Start replaces this initial value through EnemyMaxHP, so the level table there sets the
    /// health an enemy spawns with.
    /// </summary>
    public float MaxHP = 29;
    float inicialSpeed = 2f;
    /// <summary>
    /// Rate of bar movement per second. At the default 0.02 s fixed step, Time.deltaTime * speed is
    /// 2, larger than the whole 0 to 1 fill range, so the bar reaches its target within one step.
    /// </summary>
    float speed = 100;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    Transform player;

    /// <summary>
    /// Counter stepped 0, 1, 2, 0 by RandomizeDrop. EnemyDefeat spawns the orb only when it reads
    /// 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// Static, so it is shared by all instances, and the enemy whose FixedUpdate ran last decides
    /// its value.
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
        // The decrement at the end of EnemyDefeat balances this.
        StageTimeScript.NoEnemiesOnField += 1;
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        // Changes the global 2D collision matrix, not just this object: layers 9 and 10 stop
        // colliding for every object in the scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Example: at level 12 MaxHP is 39, so actualHP starts at 39 and the bar target is 39/39 =
        // 1.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so spawning a new enemy resets it for all enemies already on
        // the field. The other flags are this enemy's own.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // After these steps, both the fill and the target actualState end at actualHP / MaxHP,
        // which is 1 at spawn.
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

        // The label is rewritten from MaxHP on every step.
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Moves the bar fill toward its target and clamps actualHP into 0..MaxHP.
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Measured from the Rigidbody2D position, not the transform.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (playerPos <= rangeAttack)
        {
            // Attack is per enemy, so only this instance's own cooldown holds it back. Firing also
            // waits until PlayerScript.ToEvent is 0.
            if (Attack == false && PlayerScript.ToEvent == 0)
            {
                Attacking();
            }
        }
        // When the x positions are equal, neither scale nor faceLeft changes.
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

        // A new RandomizeDrop coroutine starts every fixed step. Those started while i is 0 wait
        // and advance i; those started at 1 or 2 end at once.
        StartCoroutine(RandomizeDrop());
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // RandomDrop.Length - 1. It is only stored in test.
        int rndmNumber = UnityEngine.Random.Range(0, RandomDrop.Length);
        test = rndmNumber;

    }
    void Attacking()
    {
        // Set before the projectile spawns so the next step cannot fire again. CanAttack clears it
        // after 2 s, so this enemy fires at most once per 2 s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");

        // The projectile copies ProjectilSpawn's position and rotation, and no reference to it is
        // kept.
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
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. So i is
    /// 2 for about the last 2 s of each 4 s cycle, the window in which a defeat drops the orb.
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
        // Gatling hits use the 0.3 s EnemyKnockBack gate and spawn particles at the bullet's own
        // position. Every other tag uses the 0.1 s EnemyOnKnockBack gate and spawns at
        // PointImpact.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                GameObject Particle;
                Particle = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                // HP drops before CheckHP reads it, and the immunity flags rise only after the
                // check.
                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        // Damage per tag: gatling 18, Bullet 18, BulletB 25, BulletC 34, BulletD 39, BulletE 45,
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
    /// Each DownHP variant subtracts a fixed amount and passes the new ratio to RefreshHP. HP can
    /// go negative here and is only clamped to 0 in the next EnemyHPController call. Example: with
    /// MaxHP 39, a BulletC hit leaves 5 (ratio about 0.13), and a Bullet hit after it gives -13.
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
    /// The level ranges do not overlap: below 5 gives 36, from 5 to below 10 gives 37, 10 to below
    /// 15 gives 39, 15 to below 20 gives 42, 20 to below 25 gives 47, and 25 and up gives 49.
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

        // Every check writes false to the shared static flag before testing health.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // Invoke calls EnemyDefeat by name after 0.1 s, so the hit particles and the flash
            // start first. At zero or below, no damage sound plays.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only stores the target fill. EnemyHPController moves the bar toward it later.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        // MoveTowards never passes actualState, so the fill stops exactly on the target ratio.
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
        // Destroy takes effect at the end of the frame, so the spawns and score updates below
        // still run.
        Destroy(gameObject);

        GameObject insParticle;
        insParticle = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if RandomizeDrop's counter is at 2 at this moment.
        if (i == 2)
        {
            GameObject insOrbe;

            insOrbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // The recovery item drops only when DropRecovery equals exactly 1.
        if (DropRecovery == 1)
        {
            GameObject insRecovery;

            insRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat gives a fixed reward of 15 experience and 12 points.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s. Both are per enemy,
        // so a hit on one enemy does not block hits on the others.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    public float test;

    /// <summary>
    /// Flashes the sprite: a tint for 0.1 s, then white at partial alpha for 0.1 s, then opaque
    /// white. A second hit during the flash simply overwrites the colour.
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
    /// Target fill ratio. RefreshHP sets it and EnemyHPController chases it.
    /// </summary>
    float actualState;
    /// <summary>
    /// PLD holds the player level read in Start.
    /// </summary>
    public float PLD, PLDamage;

    /// <summary>
    /// Editor only: draws the vision, close and attack ranges as green circles around the enemy.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
