/*
 * Controls a ranged enemy with level-scaled health, using the same numbers as the other 25-to-12
 * tier. Start computes MaxHP from PlayerScript.PlayerLevel and fills the bar. FixedUpdate then
 * does the per-step work: distance check, a projectile shot on a 2 s cooldown, facing, HP bar and
 * label, canvas position, and the drop rolls. Bullet triggers call DownHP and CheckHP. Zero HP
 * schedules EnemyDefeat, which spawns effects and optional drops and grants rewards. Orb and
 * recovery drops are decided by the counter i and the index test, which are updated continuously
 * while the enemy is alive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06B5V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    /// <summary>
    /// RandomizeDrop moves it through 0, 1 and 2; EnemyDefeat reads 2 as the orb condition.
    /// </summary>
    private int i;

    public float DropRecovery;
    /// <summary>
    /// Its length bounds the random index; its values are not read.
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
    /// Lowered per accepted hit; clamped to 0..MaxHP every physics step.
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
    /// Per-bullet damage, 2 × level − 0.5; level 7 gives 13.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Bar target ratio, set by RefreshHP.
    /// </summary>
    float actualState;

    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Rerolled each physics step; equals 1 at defeat to spawn the recovery drop.
    /// </summary>
    public float test;

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Computes MaxHP and PLDamage; it has to come before actualHP = MaxHP.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Throws if no object carries the Player tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void FixedUpdate()
    {
        // Rigidbody-to-player distance, tested only against rangeAttack.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attacks only when the player is to the left.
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

        // Two new runs per step; only runs that start while i is 0 do anything, each on its own
        // timer.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // The health canvas follows one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());
        // The upper bound is exclusive: two entries give 0 or 1, and fewer give only 0.
        int randomIndex = Random.Range(0, RandomDrop.Length);
        test = randomIndex;
    }

    void Attacking()
    {
        // Blocks further shots until CanAttack clears it 2 s later.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        // Cooldown length between projectiles.
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // From i = 0: i becomes 1 after 1 s, 2 after 2 s, 0 after 4 s.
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
    /// A bullet that arrives within 0.1 s of the previous hit on this enemy is ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //OBRAΕƒEMIE

        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // HP is lowered before CheckHP tests it.
            DownHP();
            CheckHP();
            // Opens the 0.1 s lockout and starts the hit flash.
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
        // Level 7 example: MaxHP 282, one 13.5 hit leaves 268.5, a ratio of about 0.95.
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // This static is cleared for every instance on each hit.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // A 0.1 s delay before EnemyDefeat; otherwise the damage sound plays. Level 7 takes 21
            // hits.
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
            // With the default 0.02 s fixed step, the step is 2 per call, so the fill jumps
            // straight to the target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps HP to 0..MaxHP after any change.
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
        // Removal waits until the end of the frame, so the code below still executes.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // True only if a RandomizeDrop run last set i to 2.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Tied to the last index rolled before defeat.
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Exactly one of the two level branches grants experience and points.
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

        // Updates Stage0Script when stage 1 is active.
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // 2 × level − 0.5; the bands below choose the MaxHP multiplier.
        PLDamage = 0.5f + PLD * 2 - 1;

        if(PlayerScript.PlayerLevel < 5)
        {
            // Level 3 gives (5.5 + 0.5) × 25 + 2 = 152; level 7 gives 14 × 20 + 2 = 282.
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
        // Both flags are set at once; the bullet block ends after 0.1 s and the knockback flag
        // after 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Three color steps, 0.1 s apart, ending on opaque white.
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
        // Draws the vision, close and attack radii in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
