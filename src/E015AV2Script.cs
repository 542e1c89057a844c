/*
 * Runs an enemy that tracks its distance to the player, enters a cooldown-limited attack state
 * when the player is in range, and takes damage from trigger hits. Each physics step, FixedUpdate
 * sets the move animation, refreshes the max-health label, eases the health bar, places the health
 * canvas one unit above CanvasPos, updates OnRange and calls Attacking. A hit calls DownHP and
 * then CheckHP, which either plays the hurt sound or schedules EnemyDefeat for the spawns and
 * PlayerScript rewards. EnemyMaxHP sets the per-hit damage and a maximum banded by player level
 * before Start fills health.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Enemy with a health bar scaled to the player's level. Only gatling bullets damage it. Its flags
/// are per instance, except faceLeft and enemyDefeated, which are static and shared.
/// </summary>
public class E015AV2Script : MonoBehaviour
{
    
    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;

    public float MaxHP;

    /// <summary>
    /// Drop timer that RandomizeDrop cycles through 0, 1 and 2; an orb drops only if it is 2 when
    /// EnemyDefeat runs.
    /// </summary>
    private int i;

    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

    public bool CanMove;

    public float rangeVision = 6f;

    public float rangeClose = 1f;

    public float rangeShoot = 1.5f;

    public float rangeAttack = 2.5f;

    public float rangePersecution = 5f;

    public Transform EnDefPartic;

    public Transform PointImpact;

    public Transform SpawnOrbe;

    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;

    public GameObject HitParticlesPrefab;

    public GameObject OrbePrefab;

    public GameObject DropRecoveryPrefab;

    public AudioSource audioSource;

    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;

    /// <summary>
    /// Damage per gatling hit, 2 × player level + 0.5, fixed in Start.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2f;

    /// <summary>
    /// Bar fill rate per second; with a 0.02 s step the bar can move 2 per step, so it reaches any
    /// target in one step.
    /// </summary>
    private float speed = 100f;

    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        // Global setting for layers 9 and 10, shared by the whole 2D physics world.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // EnemyMaxHP assigns MaxHP at every player level, so the inspector value is always
        // replaced before health is filled.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static, so starting one enemy clears the flag for every E015AV2Script.
        enemyDefeated = false;

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Throws if no object has the "Player" tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // After these lines the bar shows actualHP / MaxHP, which is 1 because actualHP was just
        // set to MaxHP; RefreshHP then makes 1 the target as well.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        // The label shows the level-scaled maximum, for example 78 at level 10.
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Places the health canvas one unit above CanvasPos in world space on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // At exactly rangeAttack, or while ToEvent is nonzero with the player from rangeClose up
        // to rangeAttack, no branch runs and OnRange keeps its last value.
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

        Attacking();

        // A new RandomizeDrop starts every physics step; runs that find i nonzero end at once.
        StartCoroutine(RandomizeDrop());

        int randomIndex = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Enters the attack state at most once per cooldown, because Attack blocks re-entry until
    /// CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;

            CanMove = false;

            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {   
    }

    /// <summary>
    /// CanMove returns after 0.5 s, and Attack clears after 3 s in total.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    /// <summary>
    /// Each run that finds i at 0 sets it to 1 after 1 s, to 2 after another 1 s and back to 0
    /// after 2 s more.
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

    /// <summary>
    /// Because each counted hit opens the 0.3 s EnemyKnockBack window, gatling fire lands at most
    /// once per 0.3 s; particles appear at the bullet's position.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Verificar si la colisión es con un objeto que tenga una etiqueta específica, por ejemplo, "Player"
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    ////////////////////////////////////////  DOWN_HP  //////////////////////////////////////////////

    public void DownHP()
    {
        // Example at level 1: PLDamage 2.5 against MaxHP 43 takes 18 hits.
        actualHP = actualHP - (PLDamage);
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke finds EnemyDefeat by name after 0.1 s, so renaming that method stops the
            // defeat without a compile error.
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
        // Keeps actualHP within 0 to MaxHP on every physics step.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /////////////////////////////////// ENEMY DEFEAT ///////////////////////////////////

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

        // Each kill adds 18 level experience and 12 points to static PlayerScript counters.
        PlayerScript.LevelExp += 18;
        PlayerScript.LevelPoints += 12;
    }

    /////////////////////////////////// MAX HP ///////////////////////////////////

    private void EnemyMaxHP()
    {
        // PLDamage = 2 × level + 0.5, so PLDamage + 0.5 below equals 2 × level + 1.
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        // Every level falls into exactly one band. Level 1 gives 3 × 6 + 25 = 43, level 5 gives 11
        // × 5 + 20 = 75, level 10 gives 21 × 3 + 15 = 78 and level 20 gives 41 + 5 = 46.
        if (PlayerScript.PlayerLevel < 5 )
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 25;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 20;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 15;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 5;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 1;
        }
    }

    /////////////////////////////// OUT_OF_KNOCKBACK ////////////////////////////////

    private IEnumerator OutOfKnockBack()
    {
        // Both flags are set on each hit; only EnemyKnockBack, cleared after 0.3 s, gates the
        // gatling trigger.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellowish tint for 0.1 s, then white at reduced alpha for 0.1 s, then plain
        // white.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    private void OnDrawGizmos()
    {
        // Editor-only circles for four ranges, all green, so they differ only by radius.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
