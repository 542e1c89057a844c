/*
 * Drives one enemy in a Unity 2D scene that closes in on the object tagged Player only within
 * rangePersecution but tries to fire from as far as rangeAttack. Start derives MaxHP and the
 * per-hit damage PLDamage from PlayerScript.PlayerLevel. FixedUpdate, each physics step, updates
 * the HP bar and canvas, moves, tries to attack, faces the player and restarts the drop-cycle
 * timer. Hits from colliders tagged BulletGatlingun lower actualHP and open a 0.3 s window that
 * ignores further hits. At zero HP, EnemyDefeat spawns particles and drops, adds to PlayerScript's
 * static experience and points, then destroys the object. Movement and attacks pause while
 * PlayerScript.ToEvent is non-zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class E05AScript : MonoBehaviour
{
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 1f;
    public float rangeShoot = 2f;
    /// <summary>
    /// At 6, rangeAttack is larger than rangePersecution at 2.5, so the enemy tries to shoot from
    /// farther away than it chases.
    /// </summary>
    public float rangeAttack = 6f;
    public float rangePersecution = 2.5f; 
    public float MaxHP = 10f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Rate of change of the HP bar's fill per second. At a 0.02 s step this is 2 per step, so the
    /// bar jumps to its target at once.
    /// </summary>
    float speed = 100f;
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop-cycle counter advanced by RandomizeDrop; the orb drops only if it is 2 when EnemyDefeat
    /// runs.
    /// </summary>
    int i;
    /// <summary>
    /// Set outside this class; the recovery item spawns only when it is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    

    public float playerPos;
    /// <summary>
    /// Only faceLeft and enemyDefeated are static and shared by every instance of this enemy; CanMove
    /// and the attack cooldown belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// Cleared by Attacking and restored by CanAttack 0.5 s after a shot.
    /// </summary>
    public bool CanMove;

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

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage taken per bullet hit, computed once in EnemyMaxHP.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction, 0 to 1, that EnemyHPController moves EnemyHPBarr toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Global Physics2D setting: layers 9 and 10 stop colliding for every object in the scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must precede setting actualHP, because it overwrites MaxHP from the player level.
        EnemyMaxHP ();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Requires an active object tagged Player at Start; otherwise FindGameObjectWithTag gives
        // null and .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Net effect of the next steps: the bar ends full and actualState is 1, since actualHP
        // equals MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        // Nothing below sets Move to false, so the animator's Move stays true every step.
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y +1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        

        // The chase speed for this step comes from knockback alone: 0 during the 0.1 s after a
        // hit, otherwise 1.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 1f;
        }

        // MoveTowards stops at the player's position. At speed 1 and a 0.02 s step, the enemy
        // advances at most 0.02 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newpos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newpos);
            animator.SetBool("Move", true);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        // Within 6 units, Attacking is tried every step; the Attack flag it sets, cleared by
        // CanAttack, keeps shots at least 3 s apart.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // With equal x positions neither branch runs and the previous facing stays. The canvas x
        // scale takes the same sign as the enemy's.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Starts a new RandomizeDrop run every physics step; runs that begin while i is not 0 end
        // immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // OnRange is never set in this class, so this enemy fires only if OnRange is
        // set elsewhere.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, while Attack stays set for 2.5 s more.
    /// </summary>
    IEnumerator CanAttack()
    {
            yield return new WaitForSeconds(0.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);
            Attack = false;
    }

    /// <summary>
    /// A run beginning with i at 0 sets it to 1 after 1 s, to 2 after another 1 s, and back to 0
    /// after 2 s more. Overlapping runs from later steps each write i as they resume, so an orb
    /// drop depends on when death falls in this cycle.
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
    /// <summary>
    /// Gated on EnemyKnockBack, so hits are ignored for 0.3 s after each accepted hit. DownHP runs
    /// before CheckHP so the check sees the new HP.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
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

    /// <summary>
    /// HP may drop below zero here until EnemyHPController clamps it. Example at player level 1:
    /// PLDamage of 2.5 against a MaxHP of 37 takes 15 hits.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// EnemyDefeat is called by name through Invoke after 0.1 s, so the string must match the
    /// method name.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Eases the bar toward actualState, then clamps actualHP to the range 0 to MaxHP.
    /// </summary>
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

    /// <summary>
    /// Destroy comes last, after the particles, drops and rewards: 25 experience and 29 points from
    /// player level 25 up, otherwise 15 and 12.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29f;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 15f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12f;
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5. MaxHP is (PLDamage + 0.5) × a multiplier stepping down from 12
    /// to 3 as the level rises, plus 1. Example at level 10: PLDamage is 20.5 and MaxHP is 21 × 7 +
    /// 1 = 148, so it takes 8 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
            MaxHP = ((PLDamage + 0.5f) * 12) + 1;
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
            MaxHP = ((PLDamage + 0.5f) * 9) + 1;
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
            MaxHP = ((PLDamage + 0.5f) * 7) + 1;
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            MaxHP = ((PLDamage + 0.5f) * 6f) + 1;
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
            MaxHP = ((PLDamage + 0.5f) * 5) + 1;
        if (PlayerScript.PlayerLevel >= 25)
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
    }

    /// <summary>
    /// EnemyOnKnockBack halts the chase for 0.1 s; EnemyKnockBack, which blocks new hits, lasts 0.3
    /// s in total.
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
    /// Shows a pale yellow tint for 0.1 s, then partial transparency for 0.1 s, then plain white
    /// again.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// Editor-only circles showing the four ranges around the enemy.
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
