/*
 * Controls one ranged 2D enemy per physics step: it chases a point beside the player inside
 * rangeVision, stops at rangeClose, faces the player, and shoots when OnRange allows. Trigger
 * contacts pick a damage routine by the other collider's tag, and CheckHP then either plays the
 * hurt sound or queues EnemyDefeat. The health bar is decoupled from damage: the damage methods
 * store a target fraction through RefreshHP, and EnemyHPController moves the image toward it each
 * step. EnemyMaxHP runs at the start of Start, before health is filled, because the maximum can
 * come from the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same behavior as E02CV3FScript, but with its own flags; only the static faceLeft and
/// enemyDefeated are shared by all instances of this class.
/// </summary>
public class E02CV3GScript : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the object tagged Player; if none is active, reading .transform on the
    /// null result throws.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Kept unless the player's level is exactly 5, 10, 15, 20 or 25 when Start runs.
    /// </summary>
    public float MaxHP = 175f;
    public float actualHP;

    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;

    /// <summary>
    /// A recovery pickup spawns at defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Cycles 0, 1, 2 through RandomizeDrop; an orb spawns at defeat only while it is 2.
    /// </summary>
    int i;

    /// <summary>
    /// Despite its name, this stores a distance, refreshed every FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static: each instance's FixedUpdate overwrites it, so it reflects the last one to run.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public bool CanMove;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Per-second rate for the health bar. At a 0.02 s step the cap is 2 per step, enough to cover
    /// the full fill range at once.
    /// </summary>
    private float speed = 100f;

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

    /// <summary>
    /// Updated at Start and whenever a shot is fired.
    /// </summary>
    public Vector2 EnemyPos;
    /// <summary>
    /// Overwritten at the end of every FixedUpdate for the next step's comparison.
    /// </summary>
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Plain-hit damage, 2 × level + 0.5; level 10 gives 20.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Global setting: it disables collisions between layers 9 and 10 for every object, and
        // every instance repeats it.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Order matters: this may set MaxHP, which the next line copies into actualHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        // Overrides any inspector-assigned Rigidbody2D with the one on this object.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static, so each instance that starts resets it for all instances of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        EnemyPos = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMove = 0f;
    }

    void FixedUpdate()
    {
        EnemyHPController();
        // Uses the rigidbody's position, the same one MovePosition drives.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        // With the default rangeClose of 1, any distance of 1 or less sets speed to 0, so the
        // enemy holds position next to the player.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Movement requires the player inside rangeVision, ToEvent at 0 and CanMove; a shot clears
        // CanMove for half a second.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The goal is offset −1 on x from the player regardless of which side the enemy is on.
            Vector2 target = new Vector2(player.position.x - 1, player.position.y);
            // The step is capped at enemySpeed × deltaTime; at 2.5 and a 0.02 s fixed step that is
            // 0.05 units, and MoveTowards stops exactly on the target.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        // With the default ranges, if ToEvent is nonzero and the distance is between 1 and 2.5, no
        // branch matches and OnRange stays as it was.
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
            animator.SetBool("E014CMove", false);
        }
        // Equal x positions match neither branch, so the enemy keeps its last facing.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Becomes 1 after any drift from the stored reference; Attacking is the only place that
        // returns it to 0.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1f;
        }
        if (EnemyOnMove == 1f)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }
        // These overwrite the bool from the EnemyOnMove check. The step ends with it equal to
        // CanMove, except false within rangeClose or at rangeVision and beyond, and false if
        // Attacking fires below.
        if (CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }
        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
        
        // A fresh RandomizeDrop is started every step; any that find i other than 0 finish
        // immediately.
        StartCoroutine(RandomizeDrop());
        // Called after OnRange is refreshed, so it acts on the current distance.
        Attacking();
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
    /// <summary>
    /// Fires one projectile and pauses movement; this enemy's Attack flag blocks further shots until
    /// CanAttack clears it.
    /// </summary>
    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            // Freezes movement so the enemy stands still for the first 0.5 s after firing.
            CanMove = false;
            EnemyOnMove = 0f;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // New reference point: EnemyOnMove stays 0 until the enemy leaves the firing spot.
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        // From a shot at time 0, CanMove returns at 0.5 s and the next shot is possible at 3.0 s
        // if OnRange still holds.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // A run that starts with i at 0 takes 4 s: i becomes 1 after 1 s, 2 after 2 s and 0 again
        // after 4 s.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // Only one tag can match a collider, so one branch at most. The gatling branch uses the
        // 0.3 s EnemyKnockBack gate and the bullet's own transform for particles; the rest use the
        // 0.1 s EnemyOnKnockBack gate and PointImpact.
        if (col.tag == "BulletGatlingun" && !(EnemyKnockBack == true))
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Health is reduced first so CheckHP sees the new value.
            DownHP();
            CheckHP();
            // Each accepted hit starts its own gate timer and flash.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !(EnemyOnKnockBack == true))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// PLDamage is set only by EnemyMaxHP.
    /// </summary>
    public void DownHP()
    {
        // At level 10 this removes 20.5. A negative ratio from an overkill hit is clamped to 0 by
        // Image.fillAmount.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Flat 22 per grenade, independent of level; Splash takes a flat 18.
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        // The lettered variants add flat bonuses to PLDamage; at level 10, BulletC removes 20.5 +
        // 9 = 29.5.
        actualHP -= (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // The defeat is delayed 0.1 s and looked up by name, so the string must stay in step
            // with the method name.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            // Plays only when the hit leaves health above zero.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

     public void RefreshHP(float healthPercentage)
    {
        // Stores the target only; the bar itself moves in EnemyHPController.
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // actualHP is forced into the range 0 to MaxHP once per step; 10 HP hit for 29.5 becomes
        // −19.5, then 0 here.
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
        // Destruction is deferred to the end of the frame, so the lines below still read valid
        // positions.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Awards 35 experience and 40 score per defeat.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35f;
        PlayerScript.Score = PlayerScript.Score + 40f;
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Level 10: 10 × 2 + 1 − 0.5 = 20.5.
        PLDamage = (PLD * 2) + 1f - 0.5f;
        // Each listed level uses (PLDamage + 0.5) × 2 + 25; level 15 gives (30.5 + 0.5) × 2 + 25 =
        // 87. Unlisted levels leave MaxHP untouched.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25f;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // Opens two windows at once: the tag gate used by most weapons closes after 0.1 s, and the
        // gatling gate closes after 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()//Cambia el color del personaje cuando recibe un daño.
    {
        // A 0.2 s hit flash: reduced blue, then partial transparency, then opaque white, which
        // overrides any earlier sprite color.
        Color IChangeColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = IChangeColor;
        yield return new WaitForSeconds(0.1f);

        Color CChangeColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = CChangeColor;
        yield return new WaitForSeconds(0.1f);

        Color UChangeColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = UChangeColor;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor gizmo: four same-colored circles showing vision, close, attack and persecution
        // radii.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
