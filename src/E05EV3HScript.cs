/*
 * Each instance chases the player, fires at it, takes damage from tagged trigger colliders, and
 * removes itself with drops and rewards once its health runs out. Start derives PLDamage and MaxHP
 * from the static PlayerScript.PlayerLevel and fills the health bar. FixedUpdate then measures the
 * player distance each physics step, moves the body, sets OnRange and facing, and calls Attacking.
 * Hits arrive through OnTriggerEnter2D, which lowers actualHP, passes the new fraction to
 * RefreshHP and lets CheckHP schedule EnemyDefeat, while coroutines reopen the knockback and
 * attack windows after fixed delays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles per attack cycle,
/// and on death awards 22 experience and 40 score. Its state flags are per instance, except the
/// static faceLeft and enemyDefeated.
/// </summary>
public class E05EV3HScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2;
    /// <summary>
    /// Rate for easing the health bar. EnemyHPController steps fillAmount by Time.deltaTime *
    /// speed, which is 2 at a 0.02 s physics step. That is more than the whole 0 to 1 range, so the
    /// bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Phase counter that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// while it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// Per instance, except faceLeft and enemyDefeated: a hit on one enemy puts only that enemy into
    /// knockback and attack cooldown.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    // Transform
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    // GameObject
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    // Sonidos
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

    private void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not only for
        // this object, so every instance repeats the same global setting.
        Physics2D.IgnoreLayerCollision(9, 10);
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // After these assignments the bar shows actualHP / MaxHP, which is 1 because actualHP was
        // just set to MaxHP. RefreshHP makes actualState agree, so EnemyHPController has nothing
        // to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance((Vector2)player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3.5f;
        }
        // The chase runs only inside rangePersecution, outside knockback, with no attack cycle
        // active and while PlayerScript.ToEvent is 0. MoveTowards caps each step at enemySpeed *
        // Time.deltaTime, for example 3.5 * 0.02 = 0.07 units, and never overshoots the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3.5f;
        }
        // With ToEvent at 0, OnRange is true anywhere closer than rangeAttack, inside rangeClose
        // too, because this branch is tested first. While ToEvent is nonzero, OnRange is cleared
        // beyond rangeAttack or inside rangeClose and otherwise keeps its previous value.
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
        // Facing flips by negating the x scale, and the health canvas gets the opposite-signed 0.2
        // x scale. If both x positions are equal, neither branch runs and the last facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }
    /// <summary>
    /// Starts an attack cycle: one projectile now and a second 0.5 s later via Invoke. Attack stays
    /// true for 3 s through CanAttack, which blocks new attacks and also the chase in FixedUpdate.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke(nameof(SpawnProjectil), 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns at 0.5 s, when the second projectile fires, and Attack clears 2.5 s after
    /// that.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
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
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // A collider has a single tag, so at most one branch runs per contact. Gatling bullets are
        // gated by EnemyKnockBack, which stays set for 0.3 s, while every other type checks
        // EnemyOnKnockBack, which clears after 0.1 s. Gatling particles spawn at the bullet, not
        // at PointImpact.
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
        if (col.tag == "Player")
        {
            bool isDamage = PlayerScript.OnHG != 0;
        }
    }
    /// <summary>
    /// Each DownHP variant subtracts its amount and passes the new fraction to RefreshHP. actualHP
    /// can drop below zero here and is clamped only at the next EnemyHPController call. At level 5
    /// a Bullet removes 10.5 of 68 HP, so six hits leave 5 and the seventh is lethal.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 30;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 10);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Zero HP counts as death. EnemyDefeat follows 0.1 s later via Invoke, and the damage sound
    /// plays only on hits that leave HP above zero.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke(nameof(EnemyDefeat), 0.1f);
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
    void EnemyHPController()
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
            actualHP = 0f;
        }
    }
    /// <summary>
    /// Unity applies Destroy at the end of the frame, so the particle, drop and reward lines after
    /// it still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if RandomizeDrop's counter is 2 at this moment, and the recovery item
        // only if DropRecovery is exactly 1.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }
        PlayerScript.PlayerExp += 22;
        PlayerScript.Score += 40;

    }
    /// <summary>
    /// PLDamage is 2 * level + 0.5. Level 5 gives 10.5 and a MaxHP of (10.5 + 0.5) * 3 + 35 = 68;
    /// level 10 gives 20.5 and 98. MaxHP is assigned only at levels 5, 10, 15, 20 and 25, and at
    /// any other level it keeps its Inspector value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;


        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
    }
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
    /// Flashes the sprite pale yellow for 0.1 s, then partly transparent white for 0.1 s, then back
    /// to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color newColor1 = new Color(1f, 1f, 1f, 0.7058824f);

        spriteRenderer.color = newColor1;
        yield return new WaitForSeconds(0.1f);
        Color newColor2 = new Color(1f, 1f, 1f, 1f);

        spriteRenderer.color = newColor2;
    }
    /// <summary>
    /// Editor wire circles for the vision, close and attack ranges; rangePersecution, which limits
    /// the chase, is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
