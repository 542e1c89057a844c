/*
 * An enemy that chases the player, fires projectiles when close, takes damage from tagged trigger
 * colliders, animates an HP bar and, on death, spawns particles and drops and rewards the player.
 * Start scales MaxHP from the static PlayerScript.PlayerLevel and fills the bar. FixedUpdate then
 * runs each physics step: it picks a walk animation, moves toward the player inside
 * rangePersecution, updates facing and the HP canvas, and calls Attacking. OnTriggerEnter2D routes
 * each hit through a DownHP variant and CheckHP, which schedules EnemyDefeat once HP reaches zero.
 * RefreshHP only stores a target fraction that EnemyHPController eases the bar toward; faceLeft
 * and enemyDefeated are shared by all instances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E023EV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float enemyStandardSpeed;
    public float closeSpeed;
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float playerPos;


    /// <summary>
    /// faceLeft and enemyDefeated are static, shared by every instance; the rest are per enemy.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;


    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    private float inicialSpeed = 2f;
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
    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField] private Vector2 enemyPosition;

    private void Start()
    {
        // When GameStatusScript.EnemySpeedPurchased is 1 the inspector value drops by one, though
        // FixedUpdate overwrites enemyStandardSpeed with closeSpeed or enemySpeed on every step.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else { enemyStandardSpeed = enemyStandardSpeed - 0; }
        // This turns off collisions between layers 9 and 10 for the whole 2D physics engine, not
        // just for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // This has to run before actualHP = MaxHP so the enemy starts at the level-scaled maximum
        // rather than the inspector default of 7.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so every enemy that starts resets it for all instances.
        enemyDefeated = false;


        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If nothing is tagged "Player", FindGameObjectWithTag returns null and reading .transform
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;


        // HP BAR
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;



        //END HP BAR

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        // actualState now equals the full fill, so EnemyHPController has nothing to move until the
        // first hit.
        RefreshHP(actualHP / MaxHP);
    }


    private void FixedUpdate()
    {

        // This picks a point one unit from the enemy toward the player. Horizontal offset wins,
        // and y only decides when the x coordinates are exactly equal. If both match, the point is
        // the enemy's own position.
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

        // Exactly one of the four direction bools ends up true. Each branch also needs
        // PlayerScript.ToEvent == 0, so during an event the previous direction stays set.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }


        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Only the 0.1 s knockback window switches enemyStandardSpeed to closeSpeed; the chase
        // below reads enemySpeed directly.
        if (EnemyOnKnockBack)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase steps at most enemySpeed * Time.deltaTime toward the player. For example, 3
        // units/s over a 0.02 s fixed step gives 0.06 units. It pauses during knockback, while
        // Attack is set, or during an event.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 followPlayer = new Vector2(player.position.x, player.position.y);
            Vector2 postruePlayer = Vector2.MoveTowards(rb2D.position, followPlayer, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(postruePlayer);
        }

        // The Attack check below runs afterwards and overrides this value, so the speed used on
        // the next step is 0 while Attack is true and 3 otherwise.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        if (Attack)
        {
            enemySpeed = 0; ;
        }
        if (!Attack)
        {
            enemySpeed = 3f;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // The HP canvas is kept one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // OnRange turns on inside rangeAttack when no event is active. Otherwise it is cleared
        // beyond rangeAttack or inside rangeClose, and left unchanged in any other case.
        if (playerPos < rangeAttack
            && PlayerScript.ToEvent == 0)
        {
            OnRange = true;



        }
        else if (playerPos > rangeAttack) { OnRange = false; }
        else if (playerPos < rangeClose) { OnRange = false; }

        // A negative localScale.x mirrors the enemy to face the player. The HP canvas's x scale
        // flips in step with it. Because faceLeft is static, the last enemy to run writes its
        // value.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Attack works as a lock. Once set, no new volley starts until CanAttack clears it, which
    /// gives this timeline: shot at t=0, second shot and CanMove at t=0.5, Attack cleared at t=3.0.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil leaves this
            // call doing nothing.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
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
    /// <summary>
    /// Starting from i == 0, i steps 0→1 after 1 s, 1→2 after another 1 s, and back to 0 after 2 s
    /// more. EnemyDefeat drops the orb only if i is 2 at death.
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
    /// Every matching tag spawns hit particles, applies that tag's damage, checks for death, then
    /// starts knockback and the colour flash. "BulletGatlingun" is gated by the 0.3 s
    /// EnemyKnockBack flag and uses the bullet's own position. The other tags are gated by the 0.1
    /// s EnemyOnKnockBack flag and use PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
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
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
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
    /// Damage per tag, in terms of PLDamage: base for Bullet and gatling, +2 for C, +3 for B and D,
    /// +6 for E. Grenade deals a flat 12 and Splash a flat 9. HP may go below zero here;
    /// EnemyHPController clamps it later.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);


    }
    public void DownHPG()
    {
        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);


    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);


    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);


    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);


    }

    /// <summary>
    /// PLDamage works out to 2 * level + 0.5. At level 3 that is 6.5 and MaxHP is (6.5 + 0.5) * 3 +
    /// 1 = 22, so three base hits leave 2.5 HP and the fourth kills. Level 20 gives 83 and level 25
    /// gives 52. Any level of 5 or more other than 5, 10, 15, 20 or 25 keeps the inspector MaxHP.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1;
        }
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 1;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1f) + 1;
        }

    }







    /// <summary>
    /// At or below zero HP, EnemyDefeat is called by name after 0.1 s. Otherwise the damage clip is
    /// swapped in and played.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
            return;
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// This only records the target fraction; the bar itself moves in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;


    }

    /// <summary>
    /// With speed 100 and a 0.02 s step, the maximum change per step is 2, more than the 0–1 fill
    /// range, so the bar reaches its target in one step.
    /// </summary>
    private void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        }
        // The clamp keeps actualHP within 0 to MaxHP.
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
    /// Destroy takes effect at the end of the frame, so the Instantiate calls and rewards below
    /// still run. The recovery drop needs DropRecovery to be exactly 1. The player gains 15
    /// experience and 12 score through static PlayerScript fields.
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

        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12;


    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s, which pauses the chase and ignores most bullet tags.
    /// EnemyKnockBack lasts 0.3 s and only gates gatling bullets.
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
    /// The sprite shows pale yellow for 0.1 s, then semi-transparent white for 0.1 s, and always
    /// ends at opaque white whatever its earlier tint.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yelow = new Color(1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = yelow;
        yield return new WaitForSeconds(0.1f);
        Color transparent = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = transparent;
        yield return new WaitForSeconds(0.1f);
        Color normalColor = new Color(1f, 1f, 1f, 1);
        spriteRenderer.color = normalColor;
    }

    /// <summary>
    /// In the Scene view, four green wire circles mark the vision, close, attack and pursuit radii
    /// so they can be tuned visually.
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
