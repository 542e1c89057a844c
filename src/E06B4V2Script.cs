/*
 * Runs a ranged enemy whose health and the damage it takes both scale with
 * PlayerScript.PlayerLevel. Start sizes MaxHP and fills the bar. Each FixedUpdate measures the
 * distance to the player, fires a projectile on a two-second cooldown, sets the facing flag,
 * refreshes the HP bar and label, and rerolls the drop values. A bullet trigger lowers actualHP by
 * PLDamage; at zero, EnemyDefeat runs 0.1 s later to spawn particles and optional drops and to add
 * experience and level points. Drops depend on the counter i, which RandomizeDrop cycles, and on
 * the random index test, both rewritten while the enemy lives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06B4V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    /// <summary>
    /// Cycled 0 → 1 → 2 → 0 by RandomizeDrop; EnemyDefeat spawns the orb only if it reads 2.
    /// </summary>
    private int i;

    public float DropRecovery;
    /// <summary>
    /// Only its length is read: FixedUpdate draws an index below Length into test.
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
    /// Starts at MaxHP, drops by PLDamage per accepted hit, and EnemyHPController clamps it to
    /// 0..MaxHP.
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

    /// <summary>
    /// enemyDefeated is static and shared by all instances; the knockback flags belong to each enemy,
    /// so a hit on one enemy blocks hits only on it.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;

    public float PLD;
    /// <summary>
    /// Damage taken per bullet, 2 × level − 0.5; level 3 gives 5.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill ratio 0..1 that the HP bar moves toward; written only through RefreshHP.
    /// </summary>
    float actualState;

    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Drop index rerolled every physics step; a value of 1 at defeat spawns the recovery drop.
    /// </summary>
    public float test;

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP copies MaxHP, so the enemy starts at the level-scaled maximum
        // and the bar ratio starts at 1.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // FindGameObjectWithTag returns null when nothing is tagged Player, and reading .transform
        // then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void FixedUpdate()
    {
        // Measured from the rigidbody, not the transform; only rangeAttack is checked against it
        // here.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only at a player on its left, so a player standing to the right inside rangeAttack
        // is never shot at.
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

        // Started twice per physics step, so runs overlap; each run that begins while i is 0 steps
        // i on its own timer.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());
        // Random.Range with ints excludes the upper bound: a two-element RandomDrop gives 0 or 1,
        // and an empty or one-element array gives only 0, so test never reaches 1.
        int randomIndex = Random.Range(0, RandomDrop.Length);
        test = randomIndex;
    }

    void Attacking()
    {
        // Set before spawning and cleared by CanAttack after 2 s, so this enemy fires at most once
        // every 2 s.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // A run that starts while i is 0 sets i to 1 after 1 s, 2 after 2 s and 0 after 4 s; a run
        // starting at 1 or 2 ends at once.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        //OBRAΕƒEMIE

        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // DownHP goes first so CheckHP sees the reduced HP.
            DownHP();
            CheckHP();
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
        // At level 3, MaxHP 152 and one 5.5 hit leave 146.5, a ratio of about 0.96.
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // Static, so every hit clears the flag for all instances.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat runs 0.1 s later. The hit sound plays only while HP stays above zero. At
            // level 3, 28 hits defeat the enemy.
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
            // In FixedUpdate, Time.deltaTime is the fixed step; at the default 0.02 s the step is
            // 2, larger than fillAmount's 0..1 range, so the bar reaches actualState in one call.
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
        // Destroy takes effect at the end of the frame, so the spawns and reward updates below
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Depends on when RandomizeDrop last wrote i, so the orb drop varies between kills.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // The two level checks are complementary, so exactly one reward applies.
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

        // Sets a stage flag in Stage0Script when the current stage is 1.
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Each level band below sets MaxHP; one band applies to any level.
        PLDamage = 0.5f + PLD * 2 - 1;

        if(PlayerScript.PlayerLevel < 5)
        {
            // Level 3: PLDamage 5.5, MaxHP (5.5 + 0.5) × 25 + 2 = 152. At level 25: 50 × 12 + 2 =
            // 602.
            MaxHP = (PLDamage + 0.5f) * 25 + 2;
        }

        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 2;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 18 + 2;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 15 + 2;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 14 + 2;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 12 + 2;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack blocks bullets for 0.1 s; EnemyKnockBack stays set for 0.3 s in all.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Sets a tint, then a partly transparent white, then opaque white, 0.1 s apart.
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
        // Editor-only circles for the three ranges around the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
