/*
 * Controls one slime enemy that hunts the player, shoots projectiles at short range, loses health
 * from tagged trigger hits and rewards the player when destroyed. Each physics step it measures
 * the player distance, moves the body toward the player when allowed and updates the floating HP
 * bar. It also sets the in-range flag, flips the sprite toward the player and may start an attack.
 * Trigger contacts feed damage into actualHP, then a death check, a knockback window and a colour
 * flash. Hit damage and level-dependent MaxHP are derived from PlayerScript.PlayerLevel. Timers
 * run through coroutines and Invoke, all writing the same fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ESlimeBGV3Script : MonoBehaviour
{
    /// <summary>
    /// Resolved once in Start by the "Player" tag. Its position drives distance, chasing and facing
    /// on every step.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Cycled through 0, 1 and 2 by RandomizeDrop. An orb drops only when the value is 2 at the
    /// moment EnemyDefeat runs.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this is exactly 1. This class never assigns
    /// it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;


    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Static fields are shared by all instances of this class, so this reflects the last enemy
    /// that turned.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack (0.1 s) stops chasing and gates most hit types. EnemyKnockBack (0.3 s)
    /// gates only gatling hits.
    /// </summary>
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

    /// <summary>
    /// Level-based base damage per hit. Several DownHP variants add a constant bonus to it.
    /// </summary>
    public float PLDamage;
    private float inicialSpeed = 2f;

    public UnityEngine.UI.Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the bar is heading toward, written by RefreshHP and consumed by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField] private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // A project-wide Physics2D setting that stops layers 9 and 10 from colliding.
        Physics2D.IgnoreLayerCollision(9, 10);

        // Called first so that actualHP starts from the level-adjusted MaxHP.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Start fails with an exception if no object tagged "Player" exists.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The bar ends Start at actualHP / MaxHP, which equals 1 because actualHP was just set to
        // MaxHP. RefreshHP sets the matching target.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        #region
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
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        #endregion

        playerPos = Vector2.Distance(player.position, rb2D.position); //Posición del enemigo a la posición del player

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chase system
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {

            Vector2 targetPos = new Vector2(player.position.x, player.position.y);

            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        // Overwritten right away by the Attack check. The speed kept between steps is 0 while
        // attacking and 3 otherwise.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 3;
        }

        animator.SetBool("Move", true);

        // MaxHP is shown on every step, and the bar is eased toward its target.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the defaults, 1.2 units away and ToEvent at 0 gives true, and 1.8 gives false. 1.2
        // units while ToEvent is nonzero reaches the last branch and gives false, since 1.2 < 2.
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

        // The enemy faces left with a positive scale. The canvas scale is flipped along with it,
        // and equal x values leave both unchanged.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(0.35f, 0.35f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-0.35f, 0.35f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();

        // A coroutine is started on every step. Only those that begin while i is 0 advance it, to
        // 1 after 1 s, to 2 after 2 s and back to 0 after 4 s.
        StartCoroutine(RandomizeDrop());

        int RandomDropNumbers = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Two shots 0.5 s apart. The Attack flag blocks further volleys for 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The string must match the SpawnProjectil method name, or the delayed shot silently
            // never fires.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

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
    /// Only one branch can match a given collider. Gatling hits place particles at the bullet and
    /// use the 0.3 s gate. The rest place them at PointImpact behind the 0.1 s gate.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        #region
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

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
        #endregion
    }

    /// <summary>
    /// At level 10, PLDamage is 20.5, so each hit removes 20.5 HP.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Fixed amounts: a grenade removes 25 and a splash removes 20, regardless of level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 12);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At level 5 this deals 10.5 + 10 = 20.5. From 37 HP that leaves 16.5, a target fill of about
    /// 0.45.
    /// </summary>
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 10);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 12);
        RefreshHP(actualHP / MaxHP);
    }

    //Comprueba la vida del enemigo
    public void CheckHP()
    {
        enemyDefeated = false;

        // Death runs after 0.1 s through Invoke by name. Any surviving hit plays the damage sound
        // instead.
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

    //Actualiza la barra de vida
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    //EnemyHPController
    void EnemyHPController()
    {
        // Each call moves the fill by deltaTime × 100, which is 2 at a 0.02 s step, so the bar
        // snaps to its target. The clamping of actualHP happens afterwards.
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

    public void EnemyDefeat()
    {
        // The object is only marked for removal here, so the code below still executes.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //OrbeSpawn
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 28;
        PlayerScript.Score = PlayerScript.Score + 22;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // At level 10, PLDamage = 20.5 and MaxHP = 21×2 + 15 = 57. At level 3, PLDamage is 6.5 and
        // MaxHP keeps its Inspector value.
        PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        }
    }

    /// <summary>
    /// Opens both knockback windows at once and closes them 0.1 s and 0.3 s after the hit.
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
    /// A 0.2 s flash: a tint with less blue, then translucent white, then normal opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color canvasColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = canvasColor;

        yield return new WaitForSeconds(0.1f);

        Color canvasColor1 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = canvasColor1;

        yield return new WaitForSeconds(0.1f);

        Color canvasColor2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = canvasColor2;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
