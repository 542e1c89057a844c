/*
 * Drives one ranged enemy: it chases the player, faces and animates toward them, fires projectiles
 * at close range, takes damage from tagged trigger hits, and removes itself with rewards once its
 * HP runs out. Start must call EnemyMaxHP before copying MaxHP into actualHP, because MaxHP
 * depends on the player's level. Each physics step, FixedUpdate picks the animation direction,
 * moves, eases the HP bar, updates OnRange and facing, then calls Attacking. A hit goes
 * OnTriggerEnter2D, then a DownHP variant, then CheckHP, while the OutOfKnockBack and
 * ChangeColorEnemy coroutines run alongside. Static values on PlayerScript (ToEvent, PlayerLevel,
 * PlayerExp, Score) gate behaviour and receive rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every instance of this class shares the static flag faceLeft below. The other state flags
/// (OnRange, Attack, the knockback flags, CanMove) belong to each enemy, and Start resets them
/// when it spawns.
/// </summary>
public class E010V3FScript : MonoBehaviour
{
    private Transform player;

    public float MaxHP = 7f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// RandomizeDrop cycles this counter through 0, 1 and 2, and EnemyDefeat spawns an orb only
    /// when it reads 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float enemySpeed = 3f;
    public float[] RandomDrop;
    public float playerPos;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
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
    private Transform colPos;

    public float PLD;

    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Rate per second for easing the bar's fill toward actualState; with a 0.02 s step it moves up
    /// to 2 per call, which covers any 0..1 gap, so the bar jumps in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill fraction written by RefreshHP and read by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Turns off collisions between layers 9 and 10 for every object in the scene, not just
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position =  new Vector2(transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Start needs an object tagged Player in the scene, or the transform access fails.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // After the copy above this is 1, and RefreshHP sets the same target, so EnemyHPController
        // has nothing to ease at first.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    [SerializeField] private Vector2 enemyPosition;

    private void FixedUpdate()
    {
        // Picks a probe point one unit toward the player, testing x before y; y only counts when
        // the x values are exactly equal. With the player at (3,5) and the enemy at (0,0) the
        // point is (1,0), so MoveRight wins even though the player is mostly above.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        } else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // While PlayerScript.ToEvent is non-zero the direction bools are left as they were.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Movement below needs !EnemyOnKnockBack, so it runs at 3 units/s; the writes after the
        // move only hold until the next step resets the value here.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase stops only for knockback, an attack or an event, not at rangeClose. At 3
        // units/s and a 0.02 s step the enemy moves 0.06 units per call.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 targetMove = new Vector2(player.position.x, player.position.y);
            Vector2 nextPos = Vector2.MoveTowards(rb2D.position, targetMove, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(nextPos);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }
        if (Attack)
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 3f;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the defaults (rangeAttack 1.5, rangeClose 2), a distance of exactly 1.5, or any
        // distance under 1.5 during an event, skips the first two branches. The third then sees a
        // value under 2 and clears OnRange.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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

        // Scale x is +1 when the player is to the left and -1 when to the right, and CanvasE gets
        // the same sign at 0.2 size. Equal x keeps the previous facing. Every instance writes
        // faceLeft, so it holds whichever enemy ran last.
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
        Attacking();
        // A new coroutine starts every step, but only those started while i is 0 change anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    private void Attacking()
    {
        // Fires one projectile now and a second 0.5 s later. Invoke finds SpawnProjectil by its
        // name string, so renaming that method breaks the delayed shot. Attack stays true until
        // CanAttack clears it, which blocks another volley and stops the chase.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Timeline from the volley: CanMove returns at 0.5 s and Attack clears at 3.0 s.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// i goes from 0 to 1 after 1 s, to 2 after 2 s, and back to 0 after 4 s. An enemy defeated
    /// between seconds 2 and 4 of a cycle drops an orb.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if(i == 2){
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Each tag applies its own damage. Gatlingun hits are gated by EnemyKnockBack (0.3 s) and
    /// spawn particles at the bullet. The other tags are gated by EnemyOnKnockBack (0.1 s) and
    /// spawn particles at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos=col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Grenade")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Splash")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    /// <summary>
    /// Damage scales with PLDamage from EnemyMaxHP. At level 5 PLDamage is 10.5, so DownHPb and
    /// DownHPc deal 19.5 and DownHPe deals 15.5, while Grenade and Splash deal a fixed 28 and 25.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 28f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Also clears the static enemyDefeated flag that all instances share. At zero HP or below,
    /// defeat is delayed 0.1 s through Invoke by name; otherwise the damage sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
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
    /// <summary>
    /// Only stores the target; the bar moves on the next EnemyHPController call. A negative ratio
    /// is possible, and Image clamps fillAmount to 0..1.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {

        actualState = healthPercentage;
    }
    /// <summary>
    /// HP is clamped to [0, MaxHP] only here, after the hit's ratio was already passed to
    /// RefreshHP.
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
        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns below can still read this
    /// object's transforms. The recovery drop needs DropRecovery to be exactly 1, and this class
    /// never sets it. Each defeat adds 25 experience and 12 score.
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
        PlayerScript.PlayerExp += 25f;
        PlayerScript.Score += 12f;
    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5, and at levels 5, 10, 15, 20 or 25 MaxHP becomes 4 × level + 12.
    /// Level 5 gives (10.5 + 0.5) × 2 + 10 = 32. Any other level keeps the serialized MaxHP, which
    /// defaults to 7.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (((PLD * 2f) + 1f - 0.5f));
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = (((PLDamage + 0.5f) * 2f) + 10);
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = (((PLDamage + 0.5f) * 2f) + 10);
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = (((PLDamage + 0.5f) * 2f) + 10);
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = (((PLDamage + 0.5f) * 2f) + 10);
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = (((PLDamage + 0.5f) * 2f) + 10);
        }
    }
    /// <summary>
    /// The chase and most bullet tags pause for 0.1 s, and Gatlingun hits are ignored for 0.3 s.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Tints the sprite yellowish for 0.1 s, then shows it white at about 70% alpha for 0.1 s, then
    /// restores it.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    { 
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// Draws four of the range radii in green in the editor; rangeShoot is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
