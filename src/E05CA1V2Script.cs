/*
 * Drives a ranged enemy that chases the player inside rangePersecution, shoots when nearer than
 * rangeAttack and loses HP to "BulletGatlingun" triggers. Start derives MaxHP and per-hit damage
 * from the player's level. Each FixedUpdate then refreshes the HP bar, moves, turns to face the
 * player and calls Attacking. A hit runs DownHP then CheckHP, which queues EnemyDefeat at 0 HP.
 * Coroutines time the attack cooldown, the knockback and the hit flash through per-instance flags,
 * and RandomizeDrop cycles i, which decides whether an orb drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E05CA1V2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //Variables
    //****************************************************
    //Enemy Stats
    public float enemySpeed = 3.5f;
    //Ranges management
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    //HP Management
    public float actualHP = 0;
    /// <summary>
    /// Set by EnemyMaxHP only when the player level is exactly 5, 10, 15, 20 or 25; at any other
    /// level it keeps its inspector value.
    /// </summary>
    public float MaxHP = 0;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Stepped by RandomizeDrop; EnemyDefeat spawns an orb only while it equals 2.
    /// </summary>
    private int i = 0;
   
    public float DropRecovery = 0;
    public float[] RandomDrop;


    //Player
    public float playerPos;
    //FaceLeft
    public static bool faceLeft = false;
    //Enemy on range
    public bool OnRange = false;
    /// <summary>
    /// These flags belong to each instance (only enemyDefeated is static), so one enemy's knockback
    /// or attack cooldown does not stop the others.
    /// </summary>
    public bool Attack = false;
    //Enemy activation
    public static bool enemyDefeated;
    /// <summary>
    /// After a counted hit, EnemyOnKnockBack stays true for 0.1 s, which halts the chase, and
    /// EnemyKnockBack stays true for 0.3 s, which blocks further bullet hits.
    /// </summary>
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove = false;


    //TRansform Points
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //Prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //Sounds
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    //LevelDesign
    public float PLD = 0;
    public float PLDamage = 0;
    /// <summary>
    /// Bar slide rate per second. With a 0.02 s step, one step may move the fill by 2, which is
    /// more than the whole 0 to 1 range, so the bar reaches its target at once.
    /// </summary>
    private float speed = 100;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    //***************************************************************
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, since it computes MaxHP and PLDamage from the player
        // level.
        EnemyMaxHP();
        // A global physics setting: collisions between layers 9 and 10 are turned off for all
        // objects, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //EnemyBar HP
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3.5f;
        }

        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 PlayerPos = new Vector2(player.position.x, player.position.y);
            // In FixedUpdate, Time.deltaTime is the fixed step, so a speed of 3.5 with a 0.02 s
            // step moves the enemy 0.07 units; MoveTowards never goes past the player's position.
            Vector2 enemyPos = Vector2.MoveTowards(rb2D.position, PlayerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemyPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3.5f;
        }

        // Gaps keep the old value: at distance 2.0 with ToEvent not 0, no branch matches (2.0 is
        // neither above 2.5 nor below 1), so OnRange stays as it was last set.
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

        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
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
    /// Runs beside the shots: CanMove returns after 0.5 s, when the second shot spawns, and Attack
    /// clears 2.5 s later. So at most two projectiles leave per 3 s, and the enemy does not chase
    /// in that time.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A run that finds i at 0 sets it to 1 after 1 s, to 2 after 1 s more, and back to 0 after 2 s
    /// more; a run that finds i nonzero ends at once.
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
    //Collider 
    private void OnTriggerEnter2D(Collider2D col)
    {
        // DownHP must run before CheckHP so the check sees the reduced HP.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            bool AttackPlayer = PlayerScript.OnHG != 0;
        }
    }

    //Enemy HP
    public void DownHP()
    {
        // At level 5, 152 HP minus 10.5 per hit leaves 5 after 14 hits, so the 15th hit brings it
        // to 0 or less.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;


        if (actualHP <= 0)
        {
            // Bullets are ignored for 0.3 s after this hit, so no second hit can queue another
            // EnemyDefeat inside this 0.1 s delay.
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
    //Defeated
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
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
        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 46;


    }

    //LevelSystem
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage + 0.5 is then 2 × level + 1. Level 10 gives 20.5 damage per hit and a MaxHP of
        // (21 × 6) + 75 = 201.
        PLDamage = PLD * 2 + 1 - 0.5f;

        // Only exact levels match; at level 7 none of these branches run, and MaxHP keeps its
        // earlier value.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 75;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 6 + 75;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 75;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 75;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 75;
        }
    }

    //Knockback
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
    /// Tints the sprite yellow for 0.1 s, makes it partly transparent for 0.1 s, then restores
    /// plain white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }



}
