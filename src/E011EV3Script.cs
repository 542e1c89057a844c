/*
 * Runs one enemy that chases the player through 2D physics, shoots a pair of projectiles when
 * close enough, loses HP to tagged trigger contacts and removes itself at zero HP. On Start it
 * derives MaxHP and the base hit damage from the player's level and fills its health bar. Each
 * FixedUpdate moves the bar toward its target, measures the distance to the player, chases, sets
 * OnRange and facing, then calls Attacking and the drop-timer coroutine. A hit goes through
 * OnTriggerEnter2D to a DownHP variant, RefreshHP and CheckHP. CheckHP ends in EnemyDefeat, which
 * spawns effects and drops and credits experience and score on PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only faceLeft and enemyDefeated are static and shared by all instances; the attack, knockback and
/// range states belong to each enemy of this type.
/// </summary>
public class E011EV3Script : MonoBehaviour
{
    /// <summary>
    /// Looked up by tag once in Start; used each step for the distance and left/right checks.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7f;
    public float actualHP;
    public float enemyStandardSpeed = 2f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Cycled 0→1→2→0 by RandomizeDrop; the orb is dropped only if the enemy dies while it equals
    /// 2.
    /// </summary>
    int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Player distance refreshed every FixedUpdate before any range test.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// rangeClose, rangeAttack and rangePersecution feed the checks in FixedUpdate; OnDrawGizmos
    /// draws all four as circles.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// After a hit, EnemyOnKnockBack holds for 0.1 s, pausing the chase and most damage tags;
    /// EnemyKnockBack holds for 0.3 s and is checked only for BulletGatlingun.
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

    /// <summary>
    /// Filled by EnemyMaxHP: PLD copies the player's level and PLDamage is the standard bullet's
    /// damage.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Units per second that the HP bar fill moves toward its target.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// HP fraction the bar animates toward; only RefreshHP and Start write it.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        // The purchase lowers the inspector speed by 1; without it the speed is reset to 2,
        // overriding the inspector value.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        // Turns off collisions between layers 9 and 10 in the global physics settings, affecting
        // all objects on those layers.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Rebuilding the position from a Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if the scene has no object tagged "Player", since the lookup returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // HP is at its maximum here, so the bar starts full and already matches actualState.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = (MaxHP).ToString();
        EnemyHPController();

        // Places the HP canvas one unit above CanvasPos each step so it follows the enemy.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // While the first 0.1 s of knockback lasts, enemySpeed is closeSpeed; the chase is not run
        // then.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // The enemy chases only inside rangePersecution, outside knockback and attack bursts, and
        // while ToEvent is 0. At speed 2 with a 0.02 s step it closes 0.04 units per step without
        // passing the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else 
        { 
            enemySpeed = enemyStandardSpeed;
        }

        // OnRange is true below rangeAttack with ToEvent 0 and false above rangeAttack. It is also
        // false within rangeClose when ToEvent is nonzero; in any other case it keeps its previous
        // value. Example: distance exactly 3 leaves it as it was.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
            OnRange = true;
        else if (playerPos > rangeAttack)
            OnRange = false;
        else if (playerPos < rangeClose)
            OnRange = false;

        // Equal x values count as the player being on the left; the static faceLeft ends each step
        // with the last instance's value.
        if (player.position.x <= transform.position.x)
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


        // RandomizeDrop is started on every step, but a run exits immediately unless i is 0.
        Attacking();
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Starts a burst only when in range, idle and ToEvent is 0: one shot now, one after 0.5 s,
    /// then CanAttack reopens attacks.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The string must match the method name SpawnProjectil exactly, or the second shot
            // never fires.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s; Attack clears after 3 s, so a new burst can start no
    /// sooner.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run takes 4 s: i becomes 1 after 1 s, 2 after 2 s and 0 after 4 s.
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
    /// Each tag picks its damage method; only gatling hits place the particles at the bullet's own
    /// transform.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits check the 0.3 s flag, so rapid gatling fire counts at most once per 0.3 s;
        // the other tags use the 0.1 s flag.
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

        // Grenade (26) and Splash (15) damage stays the same at every player level.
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

    /// <summary>
    /// A hit can push HP negative; the clamp in EnemyHPController happens on the next step, after
    /// the ratio has been sent to RefreshHP.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Example: at level 0 MaxHP is 4, so a grenade hit kills it with a large margin.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 26f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Splash deals 15, less than a grenade's 26.
    /// </summary>
    public void DownHPS()
    {
        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// DownHPb, DownHPc, DownHPd and DownHPe add 2, 3, 5 and 6 to PLDamage; at level 0 that is 2.5,
    /// 3.5, 5.5 and 6.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// All the level branches compute the same value: MaxHP = 6 × level + 4 and PLDamage = 2 ×
    /// level + 0.5. At level 10 that is 64 HP and 20.5 damage, so it takes four standard hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }
    }

    /// <summary>
    /// If HP is at or below 0, EnemyDefeat is scheduled 0.1 s later; otherwise the damage sound
    /// plays.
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
    /// Time.deltaTime in FixedUpdate is the fixed step; at 0.02 s, speed 100 allows a move of 2
    /// units, so the fill settles within one step.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
            actualHP = MaxHP;

        if (actualHP < 0)
            actualHP = 0;
    }
     
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the particles, drops and rewards below still
    /// run.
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

        // Adds 35 experience and 22 score to the static player totals.
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 22f;
    }

    /// <summary>
    /// Every hit starts its own run; when hits overlap, the earliest run resets both flags first.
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
    /// Tints the sprite yellow, then semi-transparent white, then restores opaque white, 0.1 s
    /// apart.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        var changeColorYellow = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = changeColorYellow;
        yield return new WaitForSeconds(0.1f);
        var changeColorWhite = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = changeColorWhite;
        yield return new WaitForSeconds(0.1f);
        var defaultColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = defaultColor;
    }

    /// <summary>
    /// Editor-only visual aid: draws the vision, close, attack and pursuit radii around the enemy.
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
