/*
 * An enemy whose hit points and per-bullet damage scale with PlayerScript.PlayerLevel, set once in
 * Start through EnemyMaxHP. Each physics step, FixedUpdate measures the distance to the player,
 * may fire a projectile through Attacking, updates the shared facing flag and the HP bar, and
 * refreshes the two values read at death: the RandomizeDrop counter i and the random index test. A
 * bullet trigger runs DownHP and then CheckHP, which either plays the hurt sound or schedules
 * EnemyDefeat 0.1 s later, and it also starts the knockback and flash coroutines. EnemyDefeat
 * spawns effects and drops and pays out experience and points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06A8V2Script : MonoBehaviour
{

    #region Enemy Variables

    /// <summary>
    /// Radii in world units drawn by OnDrawGizmos; rangeAttack is also the firing distance tested
    /// in FixedUpdate.
    /// </summary>
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    private Transform player;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Bar fill rate per second; at a 0.02 s physics step one call can move the fill by 2, more
    /// than the whole 0 to 1 range, so the bar reaches its target in a single step.
    /// </summary>
    private float speed = 100f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Counter stepped 0, 1, 2 by RandomizeDrop; EnemyDefeat drops an orb only while it is 2.
    /// </summary>
    int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, so one value is shared by every instance, and whichever instance runs FixedUpdate
    /// last decides it.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;

    #endregion

    #region HP

    public float actualHP;
    public float MaxHP;

    #endregion

    #region Particles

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

    #endregion

    #region Others

    /// <summary>
    /// Static and shared by all instances; in this class Start and CheckHP only ever set it to
    /// false.
    /// </summary>
    public static bool enemyDefeated;

    /// <summary>
    /// Per instance: while one instance is in its 0.1 s hit window, bullets are ignored by that
    /// instance only.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD;
    /// <summary>
    /// HP removed by each accepted bullet, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction for EnemyHPBarr, stored by RefreshHP as actualHP divided by MaxHP.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Last index drawn from RandomDrop in FixedUpdate; EnemyDefeat spawns a recovery drop when it
    /// equals 1.
    /// </summary>
    public float test;

    #endregion

    #region Start

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;

        // Sets PLDamage and MaxHP; it must run before actualHP is filled and the bar fraction is
        // taken, or both would use whatever MaxHP held before.
        EnemyMaxHP();

        // Disables collisions between layers 9 and 10 for the whole physics world, not only for
        // this object, and the setting outlasts this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();

        // Passing through Vector2 drops z, so this keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;

        EnemyOnKnockBack = false;

        Attack = false;

        // Takes the first active object tagged Player; with none, reading transform throws and
        // FixedUpdate has no target.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    #endregion

    #region Update

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only at a player on its left. Attack stays true for 2 s after firing, which limits
        // the rate to one shot per 2 s.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }

        // With equal x positions neither branch runs and faceLeft keeps its last value.
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }

        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }


        // Runs every step, but only coroutines started while i is 0 do any work.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);

        // Rewritten every step, so the label follows MaxHP if it changes after Start.
        EnemyMaxHPtext.text = MaxHP.ToString();

        // Eases the bar toward actualState and clamps actualHP into 0 to MaxHP.
        EnemyHPController();

        // Keeps the HP canvas 1 unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        StartCoroutine(RandomizeDrop());

        // The int overload excludes the upper bound: with 4 entries rand is 0 to 3, so test is 1
        // on about a quarter of steps; with fewer than 2 entries it is always 0. Only the array's
        // length is used, and only the last draw before EnemyDefeat matters.
        int rand = Random.Range(0, RandomDrop.Length);
        test = rand;
    }

    #endregion

    #region Attack

    void Attacking()
    {
        // Set before spawning so later steps cannot fire until CanAttack clears it.
        Attack = true;

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    #endregion

    #region Drop Randomizer

    /// <summary>
    /// Started while i is not 0, it ends at once; started at 0, it sets i to 1 after 1 s, to 2
    /// after another second, and back to 0 after 2 s more.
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

    #endregion

    #region Receive Damage

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);

            // DownHP must come first so CheckHP tests the already reduced HP.
            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            if(PlayerScript.OnHG != 0)
            {
                
            }
        }
    }

    public void DownHP()
    {
        // Level 3 example: 107 HP minus 6.5 leaves 100.5, a stored fraction of about 0.94.
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke finds EnemyDefeat by this string, so the name and the method must stay in
            // step; no hurt sound plays on the killing hit.
            Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only stores the fraction; EnemyHPController moves the bar toward it on later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // These clamps run after the fraction was stored, so an overkill hit sets actualHP to 0
        // while actualState stays below 0.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    #endregion

    #region Defeat

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run in
    /// this call.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // The two level tests together cover every level, so each defeat pays one reward: 25
        // experience and 29 points at level 25 and up, 18 and 15 below.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29;
        }
       
         if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15;
        }

        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }

    #endregion

    #region Recalculate HP

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        // Damage grows by 2 per level: level 3 gives 3 * 2 + 1 - 0.5 = 6.5, and level 25 gives
        // 50.5.
        PLDamage = (PLD * 2f + 1f) - 0.5f;

        // Six level bands scale (PLDamage + 0.5) by 15 down to 5, plus 2: level 3 gives 7 * 15 + 2
        // = 107 HP (17 hits), level 25 gives 51 * 5 + 2 = 257 HP (6 hits).
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 15f) + 2f;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 14f) + 2f;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 12f) + 2f;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 9f) + 2f;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 2f;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 2f;
        }
    }

    #endregion

    #region Enemy KnocBack

    /// <summary>
    /// EnemyOnKnockBack gates bullets for 0.1 s; EnemyKnockBack stays set 0.2 s longer, 0.3 s in
    /// all.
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

    #endregion

    #region Changing Enemy Color

    /// <summary>
    /// A 0.2 s hit flash: a tint with lowered blue, then white at reduced alpha, then opaque white,
    /// which replaces any color the sprite had.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color inTime = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = inTime;

        yield return new WaitForSeconds(0.1f);

        Color inTime2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = inTime2;

        yield return new WaitForSeconds(0.1f);

        Color inTime3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = inTime3;
    }

    #endregion

    /// <summary>
    /// Editor-only drawing of the three radii as green wire circles around the enemy.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
