/*
 * Drives one enemy that chases and shoots at the player in a 2D Unity scene. Start calls
 * EnemyMaxHP, which scales max HP and the damage taken per hit from PlayerScript.PlayerLevel, and
 * only then fills actualHP. Each physics step measures the distance to the Player, chases within
 * rangePersecution, updates OnRange and facing, and calls Attacking, which fires projectiles and
 * locks further attacks for a while. Triggers tagged BulletGatlingun subtract PLDamage, start the
 * knockback and flash coroutines, and either play a damage sound or schedule EnemyDefeat.
 * RefreshHP sets actualState, the target the HP bar eases toward each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01ABV2Script : MonoBehaviour
{
    /// <summary>
    /// Start replaces this inspector value with EnemyMaxHP's level-scaled result before actualHP is
    /// filled.
    /// </summary>
    public float MaxHP = 7;
    public float enemySpeed = 2.5f;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;

    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Steps 0, 1, 2 and back to 0 through RandomizeDrop; EnemyDefeat spawns the orb only if it
    /// holds 2 at that moment.
    /// </summary>
    int i;

    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Each enemy keeps its own range, attack, knockback and move flags; faceLeft and enemyDefeated
    /// are static, so every instance of this class shares them.
    /// </summary>
    [HideInInspector] public static bool faceLeft = false;
    [HideInInspector] public bool OnRange = false;
    [HideInInspector] public bool Attack = false;
    [HideInInspector] public static bool enemyDefeated = false;
    [HideInInspector] public bool EnemyOnKnockBack = false;
    [HideInInspector] public bool EnemyKnockBack = false;
    [HideInInspector] public bool CanMove = false;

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

    [SerializeField] public AudioSource audioSource;
    [SerializeField] public AudioClip soundDamage;

    /// <summary>
    /// Holds the transform of the collider that last hit, so the hit particles appear where the
    /// bullet was.
    /// </summary>
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage taken per hit, set in EnemyMaxHP as 2 × PlayerLevel + 0.5; at level 3 each hit
    /// removes 6.5 HP.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill change allowed per step is speed × deltaTime; at a 0.02 s step that is 2, more than the
    /// whole 0–1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill for the HP bar; RefreshHP writes it and EnemyHPController eases toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Use this for initialization
    void Start () {

        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must come before actualHP = MaxHP, or actualHP would start from the inspector value
        // instead of the scaled one.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so this reset also clears it for every other instance of this
        // class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Needs an object tagged Player in the scene when this starts; if none is found, reading
        // .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // The bar is forced full, then set to actualHP / MaxHP, which is 1 here because actualHP
        // was just set to MaxHP.
        EnemyHPBarr.fillAmount = 1;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        // The max HP label is rewritten every physics step.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }


        // Chase only when out of knockback and not attacking. enemySpeed is 2.5 at this point, so
        // at a 0.02 s step the body moves 0.05 units straight toward the player. MoveTowards never
        // passes the target.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);

            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);

        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // If PlayerScript.ToEvent is non-zero inside rangeAttack, OnRange is cleared only below
        // rangeClose. At 0.5 units it falls to the third branch and becomes false. At 1.2 units no
        // branch matches, so it keeps its last value.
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

        // Scale x is 1 when the player is to the left and −1 when to the right; equal x changes
        // nothing. The HP canvas x scale switches sign along with it.
        if (player.position.x < this.transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            // faceLeft is static, so it holds the facing of whichever instance ran last.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > this.transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Attack works as a lock. A pass here fires one projectile at once and a second 0.5 s later,
    /// and CanAttack releases the lock 3 s in, so at most one pair is fired every 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil breaks the
            // delayed shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
            
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns 0.5 s after the shot and Attack clears 2.5 s after that, 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A copy that starts while i is 0 waits 1 s and sets 1, waits 1 s more and sets 2, then after
    /// 2 s resets it to 0. A copy that starts while i is non-zero ends at once.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // After a hit, EnemyKnockBack ignores further hits for 0.3 s. DownHP must run before
        // CheckHP, which tests the lowered HP.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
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
            float a = PlayerScript.OnHG;
        }
    }

    //Public Functions
    public void DownHP()
    {
        // Example: at level 3 a bar with 106 HP loses 6.5 and its target fill becomes 99.5 / 106 ≈
        // 0.94.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        // EnemyDefeat runs 0.1 s later. The same hit's 0.3 s EnemyKnockBack window outlasts that
        // delay, so no second trigger hit reaches this before defeat.
        if (actualHP <= 0f)
        {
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

    //EnemyHPBar Controler
    void EnemyHPController()
    {
        // Eases the bar toward actualState and clamps actualHP to the range 0 to MaxHP, so
        // overkill shows as zero.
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
        // Destroy takes effect at the end of the frame, so the Instantiate calls below can still
        // read the child spawn transforms.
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
        // Every defeat adds 15 to PlayerScript.LevelExp and 12 to PlayerScript.LevelPoints.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // The level tiers below are disjoint and cover every level, so exactly one sets MaxHP =
        // (PLDamage + 0.5) × factor + 1. At level 3: PLDamage 6.5, MaxHP 7 × 15 + 1 = 106, which
        // takes 17 hits. At level 12: PLDamage 24.5, MaxHP 25 × 9 + 1 = 226, which takes 10 hits.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) + 1;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 10) + 1;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 1;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 1;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 1;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }
    }

    //Figth Changes 
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack stops the chase for 0.1 s; EnemyKnockBack blocks new hits for 0.3 s in
        // total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// The hit flash lasts 0.2 s: a tint, then a partly transparent white, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color HitE = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = HitE;
        yield return new WaitForSeconds(0.1f);
        Color HitI = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = HitI;
        yield return new WaitForSeconds(0.1f);
        Color HitF = new Color(1, 1, 1, 1);
        spriteRenderer.color = HitF;
    }

    /// <summary>
    /// Draws the range circles in the editor only; the game does not use them.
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
