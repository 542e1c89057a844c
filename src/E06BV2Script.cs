/*
 * Runs a tougher ranged enemy: the same logic as its siblings, with larger MaxHP multipliers (35
 * down to 18). Start sizes MaxHP from PlayerScript.PlayerLevel. FixedUpdate handles the cooldown
 * shot, facing, HP bar, canvas and drop rolls. Bullets lower actualHP through DownHP. CheckHP
 * schedules EnemyDefeat at zero HP; it spawns particles, an orb when i is 2, a recovery drop when
 * test is 1, and adds the level-based rewards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06BV2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    /// <summary>
    /// Written by RandomizeDrop runs; 2 at defeat means an orb drop.
    /// </summary>
    private int i;

    public float DropRecovery;
    /// <summary>
    /// Only Length is used, as the exclusive upper bound for test.
    /// </summary>
    public float[] RandomDrop;

    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeAttack = 2;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    private float inicialSpeed = 2;
    /// <summary>
    /// Clamped to 0..MaxHP in EnemyHPController.
    /// </summary>
    public float actualHP;
    public float MaxHP;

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

    public float PLD;
    /// <summary>
    /// Per-bullet damage, 2 × level − 0.5, the same as the lighter variants.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Bar target set by RefreshHP from actualHP / MaxHP.
    /// </summary>
    float actualState;

    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Random index from the latest physics step; 1 at defeat triggers the recovery drop.
    /// </summary>
    public float test;

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Sets MaxHP before it is copied into actualHP, so the starting ratio is 1.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Null if no Player tag exists, which makes .transform throw.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void FixedUpdate()
    {
        // Measured from rb2D.position.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Needs all four: in range, off cooldown, ToEvent at 0, and the player to the left.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }

        // 2. Player poniedzy na lewo od enemy to faceLeft = true     |||||     2. Player poniedzy na prawo od enemy to faceLeft = false
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // Runs pile up twice per step; any run that begins with i at 0 advances i on its own
        // schedule.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Positions the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());
        // Exclusive upper bound: test is 1 only if RandomDrop has at least two entries.
        int randomIndex = Random.Range(0, RandomDrop.Length);
        test = randomIndex;
    }

    void Attacking()
    {
        // Cleared 2 s later by CanAttack, limiting this enemy to one projectile per 2 s.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        // Length of the shot cooldown.
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Starting at 0, i is 1 after 1 s, 2 after 2 s, and 0 after 4 s.
        if(i == 0)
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
    /// The bullet lockout belongs to each instance, so a hit on one enemy does not block the others.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //OBRAΕƒEMIE

        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // Must come before CheckHP, which reads the new HP.
            DownHP();
            CheckHP();
            // Starts the 0.1 s bullet block and the three-step hit flash.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            bool playerOnHG = PlayerScript.OnHG != 0;
        }
    }

    //HP
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        // Level 3: 212 − 5.5 = 206.5, a ratio of about 0.97.
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // Shared static; each hit clears it for every instance.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat follows 0.1 s later; at level 3 it takes 39 hits.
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
        if(EnemyHPBarr.fillAmount != actualState)
        {
            // At the default 0.02 s fixed step, the step is 2, so one call closes any gap.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Limits HP to 0..MaxHP.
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
        // The object is removed at the end of the frame, so the spawns and rewards below still
        // happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb depends on the value of i at defeat time.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Recovery drop when the last roll was 1.
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // The two checks split at level 25, so one reward set applies.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29;

        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 18;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15;
        }

        // Marks Stage0Script when stage 1 is active.
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // 2 × level − 0.5; the multipliers below are larger than in the other variants.
        PLDamage = 0.5f + PLD * 2 - 1;

        if(PlayerScript.PlayerLevel < 5)
        {
            // Level 3: (5.5 + 0.5) × 35 + 2 = 212; level 7: 14 × 29 + 2 = 408; level 25: 50 × 18 +
            // 2 = 902.
            MaxHP = (PLDamage + 0.5f) * 35 + 2;
        }

        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 29 + 2;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 26 + 2;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 24 + 2;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 2;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 18 + 2;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // Bullets are blocked for 0.1 s and EnemyKnockBack stays set for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // A tint, then a partly transparent white, then opaque white, 0.1 s apart.
        Color color78 = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color78;
        yield return new WaitForSeconds(0.1f);
        Color color11 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color11;
        yield return new WaitForSeconds(0.1f);
        Color color12 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color12;
    }

    private void OnDrawGizmos()
    {
        // Editor circles for rangeVision, rangeClose and rangeAttack.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
