/*
 * Controls a single enemy that follows the player, shoots when close and takes damage from tagged
 * projectiles, with health and player damage both derived from the player level. Start computes
 * speed and health and fills the health bar. Each FixedUpdate handles chasing, facing and
 * attacking, and eases the bar toward the fraction that RefreshHP records. Hits arrive in
 * OnTriggerEnter2D, pass through a DownHP variant and CheckHP, and are throttled by two knockback
 * flags that a coroutine raises and clears. Once health reaches zero, EnemyDefeat runs 0.1 s later
 * to spawn drops and credit experience and score to static PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012FV3Script : MonoBehaviour
{
    //Sprites
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //Player Info
    private Transform player;

    //Enemy Stats
    public float enemySpeed = 3;
    /// <summary>
    /// Start overrides this: 3 minus one (2) when the speed purchase flag is 1, otherwise 2.
    /// </summary>
    public float enemyStandardSpeed = 3;
    /// <summary>
    /// Assigned as speed during knockback, a time when the chase branch does not run.
    /// </summary>
    public float closeSpeed;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 2;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Stepped from 0 to 1 to 2 and back by RandomizeDrop. The orb drop in EnemyDefeat requires it
    /// to be 2.
    /// </summary>
    private int i = 0;

    /// <summary>
    /// Replaced in Start by the result of EnemyMaxHP, so the inspector value does not survive.
    /// </summary>
    public float MaxHP = 40;
    /// <summary>
    /// Only the exact value 1 causes the recovery drop on defeat.
    /// </summary>
    public float DropRecovery = 0;
    public float[] RandomDrop;

    //Range Vision
    public float playerPos;

    //Directions
    public static bool faceLeft;

    //Attack Booleans
    public bool OnRange;
    /// <summary>
    /// Per-enemy flags: each instance of this class keeps its own value.
    /// </summary>
    public bool Attack;

    //Logic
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

    /// <summary>
    /// A static shared across all instances. Start and CheckHP both set it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit. It pauses the chase and rejects every damage tag except the
    /// gatling bullet.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after any hit. It is checked only for gatling bullets, which can then land
    /// roughly once per 0.3 s.
    /// </summary>
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    //Nivel
    public float PLD;
    public float PLDamage;

    private float inicialSpeed = 2;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Largest change of the bar fill per second. With a 0.02 s step it moves 2 per update, enough
    /// to reach any target between 0 and 1 at once.
    /// </summary>
    private float speed = 100;


    /// <summary>
    /// Target bar fill fraction. RefreshHP writes it and EnemyHPController follows it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    private void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        //Nivel
        PLD = PlayerScript.PlayerLevel;

        // Order matters: MaxHP and PLDamage must exist before actualHP copies MaxHP below.
        EnemyMaxHP();


        // A physics-wide setting for these two layers, affecting every object on them.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Needs an object tagged Player when Start runs. With none, the .transform access throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // UI
        actualState = EnemyHPBarr.fillAmount;
        // After these lines the bar is full and the target is 1, because actualHP still equals
        // MaxHP.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    private void FixedUpdate()
    {
        // Starts each step as true. The range checks below can switch it off again.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Distance to the player, which every range test below uses.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // While this flag is set the chase branch is skipped, so the enemy holds still for 0.1 s
        // after a hit.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }

        if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // One step covers at most enemySpeed times the step length, for example 2 × 0.02 = 0.04
        // units toward the player.
        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false) && (PlayerScript.ToEvent == 0))
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);

            animator.SetBool("Move", true);

        }
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);

        }
        // The knockback check at the start of the next step overwrites whatever value is set here.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }

        // Fires only when this enemy's Attack latch is clear. CanAttack clears it 2 s later.
        if ((playerPos <= rangeAttack) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Attacking();
        }
        //Directions
        if (player.position.x < transform.position.x)
        {
            // Faces left with positive x and mirrors to negative x when the player is to the
            // right, with the canvas flipped the same way. Equal x values keep the last facing.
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
        // A new run starts each step, but a run only advances i if i is 0 when it begins.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);


    }

    /// <summary>
    /// Sets the Attack latch, fires the attack trigger, spawns a projectile at ProjectilSpawn and
    /// begins the cooldown coroutine.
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
        yield return new WaitForSeconds(2);
        Attack = false;

    }

    void CheckMoving()
    {
        if (i == 0)
        {

        }
        if (i == 1)
        {


        }
        if (i == 2)
        {

        }
    }
    /// <summary>
    /// From i = 0: after 1 s i is 1, after 1 s more it is 2, and after a further 2 s it returns to
    /// 0. So i is 2 for half of each 4 s cycle.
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
    /// For every damaging tag: particles, health loss, a defeat check, then the knockback and color
    /// flash coroutines.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // This tag spawns particles at the bullet's own transform and is gated by the 0.3 s flag
        // rather than the 0.1 s one.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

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
        // Grenade removes a flat 20 and Splash a flat 12, regardless of the player level.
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

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }

    /// <summary>
    /// Subtracts PLDamage. The b, c, d and e versions add 1, 2, 3 and 5 on top. All of them pass
    /// the new health fraction to RefreshHP.
    /// </summary>
    public void DownHP()
    {
        actualHP -= (PLDamage);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= (PLDamage + 1);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat is scheduled 0.1 s later. Otherwise the damage clip plays.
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
    /// Stores only the target fraction. The bar moves in EnemyHPController on later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves the bar first and then clamps actualHP to 0 to MaxHP, so the target set by a killing
    /// hit can be below zero.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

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
    /// Destroy is deferred to the end of the frame, so the spawns and score changes below still
    /// happen.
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
        // At level 25 or higher the reward is 20 experience and 23 score. Below that it is 16 and
        // 19.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp += 20;
            PlayerScript.Score += 23;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp += 16;
            PlayerScript.Score += 19;
        }


    }

    /// <summary>
    /// PLDamage = 3 × level + 0.5, and every band gives MaxHP = 9 × level + 2. At level 2: 6.5
    /// damage and 20 health, so a basic bullet kills in four hits.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 3 + 1 - 0.5f;

        //Nivel 1
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }

        //Nivel 2
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }

        //Nivel 3
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }

        //Nivel 4
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }

        //Nivel 5
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }

        //Nivel 6
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 - 1;
        }
    }

    /// <summary>
    /// Raises both flags. The short one clears after 0.1 s and the long one after a further 0.2 s.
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
    /// Flashes a yellowish tint with blue lowered, then semi-transparent white, then normal color,
    /// 0.1 s each.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Editor-only wire circles showing the four ranges around this enemy.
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
