/*
 * Controls one enemy on each physics step. FixedUpdate measures the distance to the object tagged
 * Player, moves toward it, sets OnRange and the facing, then calls Attacking to start a two-shot
 * burst. OnTriggerEnter2D turns a hit into damage by tag, then checks for defeat and starts the
 * knockback and flash coroutines. EnemyMaxHP reads PlayerScript.PlayerLevel once in Start and
 * derives both the damage per hit and the maximum health from it. The health bar follows
 * actualState, which each damage method sets through RefreshHP.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires a two-shot burst when inside
/// rangeAttack, and takes damage per weapon tag. Each instance keeps its own attack, range and
/// knockback flags.
/// </summary>
public class E011ALV2Script : MonoBehaviour
{
    /// <summary>
    /// Default maximum health; EnemyMaxHP overrides it only for player levels 5, 10, 15, 20 and 25.
    /// </summary>
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; the orb drops only if it reads 2 when
    /// EnemyDefeat runs.
    /// </summary>
    int i = 0;
    /// <summary>
    /// A recovery drop spawns only when this equals exactly 1.
    /// </summary>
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
    /// Base damage per hit, computed as level * 2 + 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fraction that the health bar eases toward.
    /// </summary>
    private float actualState;
    private float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;
    private void Start()
    {
        // This layer setting is global to Physics2D, not limited to this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Runs before actualHP = MaxHP so that the starting health uses the level-based maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        // Replaces any Inspector-assigned Rigidbody2D with this object's own.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object in the scene carries the Player tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        // The bar begins at 1 because actualHP was just set to MaxHP, and the target matches it.
        RefreshHP((actualHP / MaxHP));
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y +1);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }
        // Moves only within rangePersecution, outside knockback, between bursts and while
        // PlayerScript.ToEvent is 0; at speed 3 with a 0.02 s step, that is 0.06 units per step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPosition);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }
        // With rangeClose 1 and rangeAttack 3, a distance of 2.5 gives true and 3.5 gives false.
        // Exactly 3, or 1 to 3 while ToEvent is not 0, leaves OnRange unchanged.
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
        // Facing is set by the sign of the x scale, with the canvas x scale mirrored the other
        // way. Equal x positions leave the facing as it was, and the static faceLeft is shared by
        // every enemy of this class.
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
        // A new coroutine starts each step; any that starts while i is not 0 does nothing.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    private void Attacking()
    {
        // Attack stays true for 3 s after each burst, which sets how often bursts can start.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot fires 0.5 s later; Invoke finds the method by name, so that name
            // must match SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s, and Attack clears after 3 s, which resumes chasing and allows
    /// the next burst.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after another 2 s.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }
    }
        /// <summary>
        /// At most one branch matches a contact, since a collider has one tag. The gatling branch
        /// waits on EnemyKnockBack (0.3 s) and places particles at the bullet; the others wait on
        /// EnemyOnKnockBack (0.1 s) and use PointImpact.
        /// </summary>
        private void OnTriggerEnter2D (Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack )
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }
    /// <summary>
    /// Health is reduced first, then the new fraction, which may be negative, becomes the bar
    /// target. For example, at level 10 (PLDamage 20.5, MaxHP 73), a plain Bullet leaves 52.5
    /// health, a fraction of about 0.72.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP((actualHP / MaxHP));
    }
    /// <summary>
    /// Level-independent damage: 25 for Grenade and 22 for Splash.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 25f;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPS()
    {
        actualHP = actualHP - 22f;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 12);
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP((actualHP / MaxHP));
    }  
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP((actualHP / MaxHP));
    }
    /// <summary>
    /// A lethal hit schedules EnemyDefeat 0.1 s later by name; a non-lethal hit plays soundDamage.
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
    /// The step of deltaTime * 100 reaches any target in 0..1 in one step when deltaTime is at
    /// least 0.01. Clamping actualHP here does not change a target that is already set.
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
    /// Destroy is deferred to the end of the frame, so the spawns and the 15 experience and 12
    /// points rewards still apply.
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
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12f;
    }
    /// <summary>
    /// PLDamage is level * 2 + 0.5; MaxHP is (PLDamage + 0.5) * 3 plus a level bonus. For example,
    /// level 15 gives 30.5 and 31 * 3 + 9 = 102, and level 20 gives 40.5 and 130.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 12f;
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10f;
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9f;
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7f;
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 6f;
        }
    }
    /// <summary>
    /// Every hit starts another copy; an earlier copy may clear the flags first.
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
    /// Tint, then partly transparent white, then opaque white, each step lasting 0.1 s.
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
    /// Editor gizmo circles for the vision, close and attack ranges.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
