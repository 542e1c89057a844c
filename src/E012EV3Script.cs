/*
 * Drives one enemy that chases the player, fires projectiles at close range and loses health to
 * tagged projectiles, scaling its health and the player's damage to the player's level. Start sets
 * speed, health and the health bar. FixedUpdate then moves, faces and attacks each physics step
 * and eases the bar toward the target that RefreshHP stores. OnTriggerEnter2D routes each hit
 * through a DownHP variant and then CheckHP. Two short knockback flags, set by a coroutine,
 * rate-limit those hits. At zero health EnemyDefeat runs after a 0.1 s delay, spawning drops and
 * adding experience and score to static PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012EV3Script : MonoBehaviour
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
    /// Start replaces this value: with the speed purchase it drops by one (3 becomes 2), and
    /// otherwise it is set to 2.
    /// </summary>
    public float enemyStandardSpeed = 3;
    /// <summary>
    /// Used as the speed while knocked back, but the chase step is skipped during knockback.
    /// </summary>
    public float closeSpeed;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 2;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Cycles 0, 1, 2, 0 through RandomizeDrop. EnemyDefeat spawns an orb only when it holds 2.
    /// </summary>
    private int i = 0;

    /// <summary>
    /// Start overwrites this with the level formula in EnemyMaxHP, so the serialized 40 is not used
    /// at runtime.
    /// </summary>
    public float MaxHP = 40;
    /// <summary>
    /// A drop is spawned on defeat only when this equals exactly 1.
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
    /// These flags belong to each instance, so no other instance reads or writes their values.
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
    /// Static, so one value is shared by every instance of this class. Each Start and each CheckHP
    /// resets it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a hit. It blocks the chase and every damage tag except the gatling
    /// bullet.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after any hit. Only the gatling bullet checks it, so those hits land at most
    /// about every 0.3 s.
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
    /// Most the health bar fill may change per second. At a 0.02 s fixed step that is 2 per step,
    /// more than the full 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;


    /// <summary>
    /// Target fill fraction for the health bar, written by RefreshHP and read by EnemyHPController.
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

        // Must run before actualHP is set, because it computes MaxHP and PLDamage from the player
        // level.
        EnemyMaxHP();


        // Changes a physics setting that applies to every object on these two layers, not only to
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Needs an object tagged Player in the scene when this runs. If none is found, reading
        // .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // UI
        actualState = EnemyHPBarr.fillAmount;
        // Net effect of these lines is a full bar with target 1, since actualHP equals MaxHP at
        // this point.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    private void FixedUpdate()
    {
        // Set true first, then the distance checks below may set it false in the same step.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1);

        // Every range check below compares against this distance.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // During knockback the chase branch is skipped, so movement stops until the 0.1 s flag
        // clears.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }

        if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Moves at most enemySpeed times the step per update, for example 2 × 0.02 = 0.04 units
        // toward the player.
        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false)   && (PlayerScript.ToEvent == 0) )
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
        // This value of enemySpeed lasts only until the knockback check at the top of the next
        // step overwrites it.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }

        // Attack stays true for 2 s after each shot, so a player inside rangeAttack takes one
        // projectile every 2 s.
        if ((playerPos <= rangeAttack) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Attacking();
        }
        //Directions
        if (player.position.x < transform.position.x)
        {
            // Positive x when the player is to the left and mirrored when to the right. The canvas
            // scale is mirrored with it. When both x values are equal, the previous facing is
            // kept.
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
        // Started every physics step, but a run changes i only if it begins while i is 0.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);


    }

    /// <summary>
    /// Latches Attack, plays the attack trigger and spawns one projectile at ProjectilSpawn, then
    /// starts the 2 s cooldown.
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
    /// Sets i to 1 after 1 s, to 2 after another 1 s and back to 0 after 2 s more. That is a 4 s
    /// cycle, and i is 2 for its last 2 s.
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
    /// Each damaging tag spawns hit particles, subtracts health, checks for defeat, then starts the
    /// knockback and flash coroutines.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Unlike the other tags, this one places particles at the bullet's own transform and
        // checks the longer 0.3 s flag.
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
        // Grenade and Splash deal a fixed 20 and 12, so they do not scale with the player level.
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
    /// Base damage equals PLDamage. The B, C, D and E variants add 1, 2, 3 and 5. Each one passes
    /// the new fraction to RefreshHP.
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
    /// Defeat is delayed 0.1 s by Invoke. Otherwise the damage sound plays.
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
    /// Only stores the target. EnemyHPController moves the bar toward it on later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Clamps actualHP into 0 to MaxHP after the bar target was already set, so a killing hit can
    /// leave a negative target.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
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
        // Level 25 and above gives 20 experience and 23 score. Lower levels give 16 and 19.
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
    /// PLDamage is 3 × level + 0.5 and MaxHP works out to 9 × level + 2 in every band. At level 1,
    /// health is 11 and a basic bullet deals 3.5, so four hits kill.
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
    /// Both flags rise together. EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack 0.2 s after
    /// that.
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
    /// Hit flash: a yellow tint with reduced blue, then white at partial alpha, then normal, over
    /// 0.2 s.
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
    /// Draws the four range radii in the editor around the enemy's position.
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
