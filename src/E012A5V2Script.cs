/*
 * Drives one ranged enemy in a 2D scene. Each physics step it updates its floating health bar,
 * measures the distance to the object tagged Player, chases it inside rangePersecution, turns to
 * face it and, when close enough, fires a two-shot burst on a three-second cooldown. Hits arrive
 * through trigger contacts, and the contact's tag picks the damage formula. Each hit lowers
 * actualHP, passes the new fraction to RefreshHP for the bar, and starts short knockback and flash
 * coroutines. Start must run EnemyMaxHP before copying MaxHP into actualHP, because that method
 * rescales both the damage taken and the maximum health from the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, faces them, and fires a two-shot burst
/// when in attack range. The state flags belong to each instance (only faceLeft and enemyDefeated
/// are static), so a hit or attack on one enemy does not change the others.
/// </summary>
public class E012A5V2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float MaxHP = 7f;
    public float actualHP;
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat drops an orb only when it
    /// is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this equals exactly 1; nothing in this
    /// class writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, so every instance of this class writes the same flag and it holds the facing of
    /// whichever enemy turned last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s after a hit and blocks the chase and most hit types;
    /// EnemyKnockBack lasts 0.3 s and gates only gatling hits. OutOfKnockBack sets and clears both.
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
    /// Damage of a plain hit, computed from the player's level in EnemyMaxHP; the lettered bullet
    /// types add a fixed bonus to it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill for the health bar, the fraction actualHP / MaxHP; EnemyHPController eases the
    /// bar toward it.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Easing rate per second for the bar. With a 0.02 s physics step it allows a change of 2 per
    /// step, more than the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;

    public GameObject CanvasE;

    void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must come before the next line, since it may replace MaxHP.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Requires an object tagged Player to exist when this enemy starts; otherwise the returned
        // null makes this line throw.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Leaves the bar full, since actualHP equals MaxHP here, and RefreshHP sets the same value
        // as target so EnemyHPController has nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        // The clamp of actualHP into 0 to MaxHP happens here and not at hit time, so a hit can
        // leave actualHP below zero until the next step.
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos in world space.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Distance in world units; every range check below compares against this single value.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is 0 during the 0.1 s knockback window and 3 otherwise; this is the value the
        // chase below uses.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;

        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // Chases only inside rangePersecution, outside knockback, while no burst is on cooldown
        // and while PlayerScript.ToEvent is 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Vector2 moveto = new Vector2(player.position.x, player.position.y);
            // MoveTowards never overshoots the target: at speed 3 with a 0.02 s step the enemy
            // moves at most 0.06 units toward the player.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, moveto, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // With rangeAttack 2.5 and rangeClose 1: distance 2 with ToEvent 0 gives true, and
        // distance 3 gives false. Distance 0.5 with ToEvent nonzero gives false. Distance 2 with
        // ToEvent nonzero, or distance exactly 2.5, leaves OnRange as it was.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }

        // An x scale of 1 faces left and -1 faces right, and the canvas x scale takes the same
        // sign. When both x positions are equal neither branch runs and the facing stays.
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
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires the first shot at once and schedules the second 0.5 s later. Attack stays true for 3 s
    /// through CanAttack, which holds off both the chase and new bursts until then.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            // Invoke finds the method by its name, so renaming SpawnProjectil without updating
            // this string stops the second shot.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        // Reads ProjectilSpawn when it runs, 0.5 s after the first shot, not where it was when the
        // burst began.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns to true 0.5 s after the burst; Attack clears 2.5 s later, so bursts start at
    /// most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Any run started while i is 0 waits 1 s, sets i to 1, waits 1 s, sets 2, waits 2 s and resets
    /// to 0. A run started while i is 1 or 2 ends at once. Because FixedUpdate starts one every
    /// step, i cycles over about four seconds and is 2 during the last two.
    /// </summary>
    IEnumerator RandomizeDrop()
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

    /// <summary>
    /// The blocks are separate ifs, but a collider has one tag, so at most one block runs per
    /// contact. Damage by tag: Bullet PLDamage, BulletB +12, BulletC +9, BulletD +7, BulletE +5,
    /// Grenade 25, Splash 22.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits use the longer 0.3 s EnemyKnockBack window, so they land at most once per
        // 0.3 s. Their particles appear at the bullet rather than at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {

            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            // Must follow the damage call so it sees the reduced HP.
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // All other tags check only the 0.1 s EnemyOnKnockBack window.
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
            var ActualKO = PlayerScript.OnHG;

        }
    }

    /// <summary>
    /// Example at player level 5: PLDamage is 10.5, so a plain Bullet removes 10.5 and BulletB
    /// removes 22.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and Splash damage does not depend on player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 22f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, the defeat runs 0.1 s later and no damage sound plays. Otherwise the
    /// damage clip replaces whatever the source held and starts playing.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0f)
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
    /// Only stores the target; the bar moves on the next EnemyHPController call.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        // The comparison is exact, so the bar changes only while it differs from the target.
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
    /// Destroy takes effect at the end of the frame, so the transforms read below are still usable.
    /// Drops depend on i and DropRecovery at this moment, and every defeat adds 25 to
    /// PlayerScript.LevelExp and 30 to LevelPoints.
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

        PlayerScript.LevelExp += 25f;
        PlayerScript.LevelPoints += 30f;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5. Only levels 5, 10, 15, 20 and 25 replace MaxHP; any other level
    /// keeps the inspector value. Example: level 10 gives PLDamage 20.5 and MaxHP 21 × 3 + 10 = 73.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2f) + 1f) - 0.5f;

        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 12f;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 10f;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 9f;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 7f;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 6f;
        }
    }


    /// <summary>
    /// Overlapping runs are not cancelled, so an earlier run can clear a flag that a later hit has
    /// just set.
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
    /// Tints the sprite for 0.1 s, then shows it white at about 71 % opacity for 0.1 s, then fully
    /// opaque white, overwriting any other color set on the sprite.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color whiteOrange = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = whiteOrange;
        yield return new WaitForSeconds(0.1f);
        Color white70 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = white70;
        yield return new WaitForSeconds(0.1f);
        Color whiteFull = new Color(1, 1, 1, 1);
        spriteRenderer.color = whiteFull;
    }

    /// <summary>
    /// Draws in the editor only, showing rangeVision, rangeClose and rangeAttack; the chase
    /// distance rangePersecution is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
