/*
 * Drives one chasing, shooting enemy in a Unity 2D scene. Start scales MaxHP and the per-hit
 * damage PLDamage from PlayerScript.PlayerLevel and fills the HP bar. After that, FixedUpdate runs
 * every physics step: it measures the distance to the object tagged Player, moves toward it inside
 * rangePersecution, fires a projectile inside rangeAttack, flips the sprite and its HP canvas to
 * face the player, and eases the bar toward actualState. A trigger hit from a collider tagged
 * BulletGatlingun takes PLDamage off actualHP and starts a short knockback and colour flash; at
 * zero HP it schedules EnemyDefeat, which spawns drops and adds to PlayerScript's static
 * experience and points. Movement and attacks pause while PlayerScript.ToEvent is non-zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class E05A1Script : MonoBehaviour
{
    public float enemySpeed = 2f;
    public float rangeVision = 7f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float rangePersecution = 6f;
    public float MaxHP = 10f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Rate of change of the HP bar's fill per second. With a 0.02 s physics step it moves 2 per
    /// step, more than the whole 0 to 1 range, so the bar reaches its target in a single step.
    /// </summary>
    float speed = 100f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;
    Transform player;
    /// <summary>
    /// Drop-cycle counter written by RandomizeDrop; EnemyDefeat spawns the orb only when it reads
    /// 2.
    /// </summary>
    int i;
    /// <summary>
    /// Set outside this class; the recovery item spawns only when it equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;    
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this enemy shares it; a hit on one enemy
    /// freezes and knocks back only that enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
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
    /// Static, so one flag is shared by every instance; Start and CheckHP reset it to false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage taken per bullet hit, fixed at Start from the player level by EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction, 0 to 1, for EnemyHPBarr. RefreshHP sets it and EnemyHPController moves
    /// the bar toward it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Global Physics2D setting: objects on layers 9 and 10 stop colliding anywhere in the
        // scene, not just for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, because it replaces the inspector MaxHP with a
        // level-based value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        // Needs an active object tagged Player when Start runs; FindGameObjectWithTag returns null
        // otherwise, and reading .transform then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Net effect of the next steps: the bar ends full and actualState is 1, since actualHP
        // equals MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y +1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        

        // Chosen before the chase, so the enemy stands still during the 0.1 s of knockback after a
        // hit.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2f;
        }

        // MoveTowards never overshoots the player. At speed 2 and a 0.02 s step, the enemy
        // advances at most 0.04 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newpos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newpos);
            animator.SetBool("Move", true);
        }

        // Move was set true at the top of the step, so it ends false only here, out of chase
        // range, or in the close-range check below.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 2f;
        }

        // Attack stays true for 3.5 s after a shot (see CanAttack), so at most one projectile
        // leaves every 3.5 s while the player is within 2 units.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // When both x positions are equal, neither branch runs and the last facing stays. The
        // canvas x scale always takes the same sign as the enemy's.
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

        // A new RandomizeDrop run starts every physics step; runs that begin while i is not 0 end
        // at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that begins with i at 0 sets it to 1 after 1 s, to 2 after 1 s more, and back to 0
    /// after 2 s more. Runs started on later steps overlap, and each writes i when it resumes, so
    /// whether i is 2 at death depends on timing.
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
    /// A hit during the 0.1 s while EnemyOnKnockBack is true is ignored. DownHP must come before
    /// CheckHP, which reads the lowered actualHP.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// actualHP may go below zero here; EnemyHPController clamps it on the next physics step.
    /// Example at player level 1: PLDamage of 1.5 against a MaxHP of 32 takes 22 hits.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// EnemyDefeat is invoked by name after 0.1 s, so renaming that method stops the defeat from
    /// happening.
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
    /// Moves the bar first, then clamps actualHP to the range 0 to MaxHP.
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
    /// Destroy is delayed until after the current update loop, so the spawns and rewards below
    /// still run. Rewards are 26 experience and 22 points from player level 25 up, otherwise 19 and
    /// 15.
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
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 26f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 22f;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 19f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15f;
        }
        
        
    }
    /// <summary>
    /// PLDamage is 2 × level − 0.5. MaxHP is (PLDamage + 0.5) × a multiplier that falls from 15 to
    /// 3 as the level rises, plus 2. Example at level 10: PLDamage is 19.5 and MaxHP is 20 × 7 + 2
    /// = 142, so it takes 8 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = 0.5f + (PLD * 2) - 1;

        if (PlayerScript.PlayerLevel < 5)
            MaxHP = ((PLDamage + 0.5f) * 15) + 2;
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
            MaxHP = ((PLDamage + 0.5f) * 9) + 2;
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
            MaxHP = ((PLDamage + 0.5f) * 7) + 2;
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            MaxHP = ((PLDamage + 0.5f) * 6) + 2;
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
            MaxHP = ((PLDamage + 0.5f) * 5) + 2;
        if (PlayerScript.PlayerLevel >= 25)
            MaxHP = ((PLDamage + 0.5f) * 3) + 2;
    }

    /// <summary>
    /// EnemyOnKnockBack is true for 0.1 s, which means no chase and no new hits; EnemyKnockBack
    /// stays true 0.2 s longer.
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
    /// Shows a pale yellow tint for 0.1 s, then partial transparency for 0.1 s, then restores plain
    /// white.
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
