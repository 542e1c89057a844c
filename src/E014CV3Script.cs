/*
 * Drives one enemy that chases the player, fires a projectile on a cooldown and takes damage from
 * trigger hits. Each physics step, FixedUpdate eases the health bar, measures the distance to the
 * player, moves toward a point beside the player, decides whether the player is in attack range,
 * flips to face the player and settles the move animation. It then calls Attacking, which fires
 * and starts the cooldown. OnTriggerEnter2D subtracts a damage amount chosen by the collider tag,
 * and CheckHP either plays the hurt sound or schedules EnemyDefeat, which spawns particles and
 * drops and adds to PlayerScript's static counters. Start must run EnemyMaxHP before filling
 * actualHP, so the bar fraction uses the final maximum.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Chasing enemy that closes in within rangeVision and fires a projectile within rangeAttack. The
/// state flags belong to each enemy; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E014CV3Script : MonoBehaviour
{
    
    /// <summary>
    /// Found by the "Player" tag in Start; every distance, chase target and facing test reads its
    /// position.
    /// </summary>
    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;

    public float MaxHP = 175;

    /// <summary>
    /// EnemyDefeat compares this with exactly 1, and only that value spawns the recovery drop. It
    /// is not assigned here, so its value comes from the inspector or other code.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Drop timer that RandomizeDrop cycles through 0, 1 and 2; an orb drops only if it is 2 at the
    /// moment EnemyDefeat runs.
    /// </summary>
    private int i;

    public float enemySpeed = 2.5f;

    /// <summary>
    /// Straight-line distance from the rigidbody to the player, recomputed every physics step and
    /// compared with the range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Every instance writes this same field, so it holds the facing of whichever enemy ran its
    /// facing check last.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

    public bool CanMove;

    public float rangeVision = 5f;

    public float rangeClose = 1f;

    public float rangeShoot = 1f;

    public float rangeAttack = 2.5f;

    public float rangePersecution = 3.5f;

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
    /// Position recorded in Start and again at each shot; EnemyOnMove becomes 1 once the enemy is
    /// no longer there.
    /// </summary>
    public Vector2 EnemyPos;

    /// <summary>
    /// Position at the end of the previous physics step, compared with EnemyPos at the start of the
    /// next one.
    /// </summary>
    public Vector2 EnemyPosMove;

    /// <summary>
    /// Becomes 1 once the enemy has left EnemyPos and returns to 0 only when it fires;
    /// EnemyOnMovefloat copies it at the end of each step.
    /// </summary>
    public float EnemyOnMove = 0;

    public float EnemyOnMovefloat;

    private Transform colPos;    

    public float PLD;

    /// <summary>
    /// Damage of a plain bullet hit, 2 × player level + 0.5, set once in Start; the other bullet
    /// tags add a fixed bonus to it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2f;

    /// <summary>
    /// Health bar fill rate per second. With a 0.02 s physics step, 100 × 0.02 allows a change of 2
    /// per step, more than the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Target fill fraction; RefreshHP sets it and EnemyHPController moves the bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole 2D physics world, not only
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Health starts from the inspector MaxHP, which defaults to 175, unless EnemyMaxHP rescales
        // it for the player level.
        EnemyMaxHP();
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        // Replaces any inspector value with the Rigidbody2D on this object, which FixedUpdate
        // reads and moves.
        rb2D = GetComponent<Rigidbody2D>();

        // Rebuilding the position from a Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static, so each new enemy clears the flag for every E014CV3Script.
        enemyDefeated = false;

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Throws if no object carries the "Player" tag, because .transform is read from a null
        // result.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        EnemyPos = new Vector2(transform.position.x, transform.position.y);

        EnemyOnMove = 0;
    }

    private void FixedUpdate()
    {
        EnemyHPController();
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true) { enemySpeed = 0; }
        if (EnemyOnKnockBack == false) { enemySpeed = 2.5f; }

        // This check runs after the knockback check and sets enemySpeed in both branches, so its
        // result is the speed the chase below uses.
        if (playerPos <= rangeClose) { enemySpeed = 0; }
        else { enemySpeed = 2.5f; }

        // Chases only while the player is within rangeVision, no PlayerScript event is running
        // (ToEvent 0) and CanMove is set. Attacking clears CanMove for 0.5 s after each shot.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // The target is one unit to the left of the player on x, the same point whichever side
            // the enemy approaches from.
            Vector2 PointA = new Vector2(player.position.x - 1, player.position.y);
            // In FixedUpdate, Time.deltaTime is the fixed step, so at 2.5 units/s and 0.02 s the
            // enemy moves 0.05 units per step and never passes PointA.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, PointA, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // OnRange is true inside rangeAttack while no event runs, and false beyond it. At exactly
        // rangeAttack, or during an event with the player from rangeClose up to rangeAttack, no
        // branch runs and OnRange keeps its last value.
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

        // Faces the player by the sign of the x scale; when both x positions are equal, neither
        // branch runs and the facing stays as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Compares last step's position with the one saved at Start or at the last shot; any
        // difference marks the enemy as having moved.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }

        if (EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }

        // Later SetBool calls overwrite earlier ones in this step. The bool ends false within
        // rangeClose or at or beyond rangeVision and otherwise equals CanMove, and Attacking can
        // still set it false when it fires.
        if (CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }

        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }

        if(playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }

        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        // A new RandomizeDrop starts every physics step. Runs that find i nonzero end at once, so
        // only runs started while i is 0 advance the drop timer.
        StartCoroutine(RandomizeDrop());

        Attacking();

        // Saved after the chase so that the next step compares against this step's final position.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);

        EnemyOnMovefloat = EnemyOnMove;
    }

    /// <summary>
    /// Fires when the player is in range, no cooldown is active and no event runs. It shoots one
    /// projectile from ProjectilSpawn, stops chasing and the move animation, and records the firing
    /// position as EnemyPos.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;

            CanMove = false;

            EnemyOnMove = 0;

            animator.SetBool("E014CMove", false);

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            EnemyPos = transform.position;

            // Attack stays true until CanAttack clears it, so this block runs at most once per
            // cooldown.
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Example: a shot at t = 0 lets the enemy chase again at 0.5 s and fire again from 3.0 s.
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
    /// after 2 s more. This leaves i at 2 for roughly the last 2 s of each 4 s cycle.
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
    /// Each tag applies its own damage, then CheckHP, a knockback window and a colour flash.
    /// Gatling hits are gated by the 0.3 s EnemyKnockBack flag; every other tag is gated by the 0.1
    /// s EnemyOnKnockBack flag.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Verificar si la colisión es con un objeto que tenga una etiqueta específica, por ejemplo, "Player"
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling particles appear at the bullet's own position; every other tag uses the
            // fixed PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Damage at player level 5 (PLDamage 10.5): Bullet 10.5, BulletB and BulletE 15.5, BulletC
        // 17.5 and BulletD 12.5. Grenade deals a flat 20 and Splash a flat 15 at any level.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    ////////////////////////////////////////  DOWN_HP  //////////////////////////////////////////////

    public void DownHP()
    {
        actualHP = actualHP - (PLDamage);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - (20);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - (15);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    /////////////////////////////////// CHECK HP ///////////////////////////////////

    public void CheckHP()
    {
        // Static, so each hit on any E014CV3Script clears it for all of them.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke looks the method up by its name after 0.1 s, so renaming EnemyDefeat stops it
            // from being called without a compile error.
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
        // An orb drops only if the RandomizeDrop timer is at 2 at this moment.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each kill adds 50 experience and 80 score to static PlayerScript counters.
        PlayerScript.PlayerExp += 50;
        PlayerScript.Score += 80;
    }

    /////////////////////////////////// MAX HP ///////////////////////////////////

    private void EnemyMaxHP()
    {
        // PLDamage = 2 × level + 0.5; for example, level 3 gives 6.5.
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        // MaxHP changes only at levels exactly 5, 10, 15, 20 or 25, to 4 × level + 52. Level 10
        // gives PLDamage 20.5 and MaxHP 21 × 2 + 50 = 92, while level 7 keeps the inspector value.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }
    }

    /////////////////////////////// OUT_OF_KNOCKBACK ////////////////////////////////

    private IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack lasts 0.3 s. Both belong to this enemy,
        // so a hit on one instance does not block hits on the others.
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
        // Editor-only circles for four ranges, all green, so they differ only by radius;
        // rangeShoot is not drawn.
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
