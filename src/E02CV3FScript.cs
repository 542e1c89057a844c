/*
 * Runs one 2D enemy on each physics step. It measures the distance to the object tagged Player,
 * walks toward a point one unit left of that player while inside rangeVision, turns to face the
 * player, and fires through Attacking once OnRange is set. OnTriggerEnter2D picks a damage method
 * by the other collider's tag, then calls CheckHP, which schedules EnemyDefeat at zero health.
 * RefreshHP only stores a target fill; EnemyHPController, run first in FixedUpdate, eases the bar
 * toward it and clamps actualHP. Start must call EnemyMaxHP before setting actualHP, because MaxHP
 * can depend on the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that closes in on the player within rangeVision, stops at rangeClose, fires a projectile
/// inside rangeAttack and loses health per weapon tag; its state flags belong to each enemy, but
/// faceLeft and enemyDefeated are static, so every instance of this type shares them.
/// </summary>
public class E02CV3FScript : MonoBehaviour
{
    /// <summary>
    /// Looked up once in Start by the Player tag. An active object with that tag must exist,
    /// otherwise reading .transform on the null result throws.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Default that stays in use unless EnemyMaxHP replaces it, which it does only at player levels
    /// 5, 10, 15, 20 and 25.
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
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Phase counter stepped 0, 1, 2 and back to 0 by RandomizeDrop; EnemyDefeat drops an orb only
    /// when it reads 2.
    /// </summary>
    int i;

    /// <summary>
    /// Holds the distance to the player, not a position, and is recomputed every FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static, so it holds the facing of whichever instance of this class ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;

    /// <summary>
    /// Apart from the static enemyDefeated, these flags belong to each enemy, so one enemy's
    /// knockback, attack cooldown or CanMove does not affect the others.
    /// </summary>
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public bool CanMove;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Health-bar fill rate per second. At a 0.02 s physics step the bar may move up to 2 per step,
    /// which is more than its whole 0 to 1 range, so it reaches its target in one step.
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
    /// Reference position, recorded at Start and again at each shot; FixedUpdate compares it with
    /// EnemyPosMove to decide EnemyOnMove.
    /// </summary>
    public Vector2 EnemyPos;
    /// <summary>
    /// Saved at the end of each FixedUpdate, so the comparison in the next step uses the previous
    /// step's position.
    /// </summary>
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Base damage of a plain hit, 2 × level + 0.5; for example, level 5 gives 10.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction that RefreshHP sets and EnemyHPController chases.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Changes the global layer collision matrix, so every object on layers 9 and 10 stops
        // colliding with the other layer, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before the next line so actualHP starts at the level-adjusted maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        // Replaces any Rigidbody2D assigned in the inspector with the one on this object.
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static flag, reset by the Start of every instance of this class.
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
        // Measured from the rigidbody's position, which is what MovePosition below moves.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        // At or inside rangeClose (1 by default), speed drops to 0, so the MoveTowards step is 0
        // and the enemy holds its place.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // The chase needs all three conditions: the player inside rangeVision,
        // PlayerScript.ToEvent at 0, and CanMove, which a shot clears for 0.5 s.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            // The target lies one unit left of the player on x whatever the facing, so the enemy
            // stops beside the player rather than on top of them.
            Vector2 target = new Vector2(player.position.x - 1, player.position.y);
            // MoveTowards never overshoots. In FixedUpdate, deltaTime is the fixed step, so at
            // speed 2.5 and 0.02 s each step covers at most 0.05 units.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        // OnRange is cleared only beyond rangeAttack or, while ToEvent is nonzero, inside
        // rangeClose. With the default ranges, at distance 2 and ToEvent nonzero no branch runs,
        // and OnRange keeps its previous value.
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
        // When both x positions are equal, neither branch runs and the previous facing is kept.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // In each branch, the canvas's x scale takes the same sign as the body's x scale.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // EnemyOnMove turns 1 once the body has left the position stored at Start or at the last
        // shot; only Attacking sets it back to 0.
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
        // These checks overwrite the bool set just above. The value left for this step is CanMove,
        // forced to false at or inside rangeClose and at or beyond rangeVision; Attacking below
        // may still set it false.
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
        
        // Starts a new RandomizeDrop on every physics step; each one ends at once unless it sees i
        // at 0 when it starts.
        StartCoroutine(RandomizeDrop());
        // Runs after OnRange was updated above, so a shot uses this step's range check.
        Attacking();
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
    /// <summary>
    /// Fires one projectile, freezes movement, and starts the cooldown; this enemy's Attack flag
    /// allows only one shot until CanAttack clears it.
    /// </summary>
    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            // Pauses the chase at the movement check until CanAttack restores CanMove.
            CanMove = false;
            EnemyOnMove = 0f;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Resetting the reference position keeps EnemyOnMove at 0 until the body moves away
            // from where it fired.
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        // Timeline from a shot at t = 0: movement resumes at 0.5 s and Attack clears at 3.0 s, so
        // shots are at least 3 s apart.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // Started while i is 0, this waits 1 s and sets i to 1, waits 1 s more and sets it to 2,
        // then waits 2 s and sets it back to 0.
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
        // A GameObject has one tag, so at most one branch runs per contact. Gatling hits are gated
        // by EnemyKnockBack, which stays true for 0.3 s, and they place particles at the bullet;
        // the other tags are gated by EnemyOnKnockBack, true for 0.1 s, and use PointImpact.
        if (col.tag == "BulletGatlingun" && !(EnemyKnockBack == true))
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage must land before CheckHP, which reads actualHP.
            DownHP();
            CheckHP();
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
        // At level 5 this removes 10.5 per hit. After an overkill hit the ratio passed on can be
        // negative; Image.fillAmount clamps it to 0.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Grenade and Splash damage are fixed numbers that do not scale with player level.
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
        // Each lettered variant adds a flat bonus to PLDamage: b +7, c +9, d +3, e +6. At level 5,
        // b removes 17.5.
        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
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
            // Invoke finds the method by its string name, so this string must match EnemyDefeat;
            // the defeat runs 0.1 s later.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            // The hurt sound plays only for hits that leave health above 0.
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
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // fillAmount eases toward actualState by at most Time.deltaTime × speed per step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamps actualHP to the range 0 to MaxHP on the next step after a change; for example, 5
        // HP hit for 10.5 drops to −5.5 and is set to 0 here.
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
        // Destroy takes effect at the end of the frame, so the spawns and score updates below
        // still run with this object's transforms.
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
        // Each defeat adds 35 experience and 40 score to the player's static totals.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35f;
        PlayerScript.Score = PlayerScript.Score + 40f;
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // For level 5: 5 × 2 + 1 − 0.5 = 10.5.
        PLDamage = (PLD * 2) + 1f - 0.5f;
        // Only these five levels replace MaxHP, and all use (PLDamage + 0.5) × 2 + 25; level 5
        // gives 47 and level 10 gives 67. Any other level keeps the 175 default or the inspector
        // value.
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
        // EnemyOnKnockBack, which gates most hit tags, lasts 0.1 s; EnemyKnockBack, which gates
        // the gatling tag, lasts 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()//Cambia el color del personaje cuando recibe un daño.
    {
        // The flash lasts 0.2 s: a yellow tint with blue at two thirds, then partly transparent
        // white, then opaque white, which replaces whatever color the sprite had before the hit.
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
        // Scene view only: four green circles around the enemy, told apart only by radius.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
