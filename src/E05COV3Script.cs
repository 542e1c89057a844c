/*
 * Drives one chasing, shooting enemy through Unity's physics step. Start sizes its health from
 * PlayerScript.PlayerLevel and fills the health bar. Each FixedUpdate measures the distance to the
 * Player-tagged object, moves toward it, flips the sprite and canvas to face it, and fires when
 * close. Trigger hits subtract health by bullet tag, open a short knockback window through
 * OutOfKnockBack that blocks further hits and chasing, and flash the sprite. RefreshHP only stores
 * a target fraction, which EnemyHPController moves the bar toward on each step. At zero health,
 * EnemyDefeat runs after 0.1 s, spawns effects and drops, and adds experience and score to
 * PlayerScript's statics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chasing enemy that fires a projectile when the player is within rangeAttack. Only faceLeft and
/// enemyDefeated are static, so every live instance of this class shares and overwrites them.
/// </summary>
public class E05COV3Script : MonoBehaviour
{
    /// <summary>
    /// Found once in Start by the "Player" tag; every distance, chase and facing check in
    /// FixedUpdate reads it.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// EnemyHPController clamps this to the range 0 to MaxHP, but only on the next physics step, so
    /// CheckHP can still see a negative value right after a hit.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    public float enemySpeed;
    /// <summary>
    /// Lowered once in Start when the enemy-speed purchase flag is 1, for example from 3.5 to 2.5.
    /// </summary>
    public float standardSpeed = 3.5f;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float closeSpeed;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Phase counter cycled by RandomizeDrop; EnemyDefeat spawns the orb only while it equals 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery item only when DropRecovery is exactly 1; nothing in this
    /// class changes it.
    /// </summary>
    public float rangePersecution = 5f, DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Holds a distance in world units, not a position; it is recomputed at the start of every
    /// FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance of this class; the other
    /// flags belong to each enemy, so a hit sets knockback only for the enemy that was hit.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Largest change of the bar's fillAmount per second. With a 0.02 s step this allows 2 per
    /// step, which is more than the whole 0 to 1 range, so the bar reaches its target within one
    /// step.
    /// </summary>
    private float speed = 100;
    public float PLD;
    /// <summary>
    /// Set by EnemyMaxHP; it is both the standard bullet damage and the base of MaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction, written by RefreshHP and read by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1f)
        {
            standardSpeed -= 1;
        }
        else
        {
            standardSpeed -= 0;
        }

        // This sets a scene-wide Physics2D rule, not just one for this object: nothing on layer 9
        // collides with anything on layer 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, because it computes the MaxHP that actualHP copies.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        // Going through Vector2 converts back to a Vector3 with z = 0, so this only flattens the
        // depth.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so starting any instance resets it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no object has the tag, the lookup returns null and reading .transform throws, so a
        // Player must exist before this enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // MoveTowards toward the bar's own value leaves it unchanged. The bar ends at actualHP /
        // MaxHP, which is 1 here because actualHP was just set to MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        // Aligns the target with the current fill, so the bar does not animate on the first step.
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = standardSpeed;
        }

        //PERSEGUIR
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            // Chasing needs the player within rangePersecution, no knockback, no attack in
            // progress and ToEvent at 0. Attack stays true for 3 s after a shot, so the enemy
            // stands still for that long. Each step moves at most enemySpeed × step, for example
            // 3.5 × 0.02 = 0.07 units.
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        //cerca
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = standardSpeed;
        }

        //ATAQUE
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // When ToEvent is not 0 and the player is between rangeClose and rangeAttack (for
            // example 2 units with the defaults 1 and 2.5), no branch runs and OnRange keeps its
            // last value. The same happens at exactly rangeAttack.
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

        // When both x values are equal, neither branch runs and the previous facing and the static
        // faceLeft stay as they were.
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
                
        // Runs after OnRange has been updated in this step, so a shot reacts to the current
        // distance.
        Attacking();
        // A new coroutine starts on every step; those started while i is not 0 end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// The Attack flag prevents re-entry. One projectile fires now and a second 0.5 s later through
    /// Invoke, so each volley has two shots.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name at runtime, so renaming SpawnProjectil would
            // stop the second shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears after 3 s in total, so the next volley comes
    /// no sooner than 3 s after the last.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A single run steps i from 0 to 1 after 1 s, to 2 after another 1 s, then back to 0 after 2
    /// s. The inner checks always pass because i was just set.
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
    /// Every tag block runs the same steps in the same order: particles, damage, CheckHP reading
    /// the reduced health, the knockback window, then the flash. Gatling hits check EnemyKnockBack
    /// (0.3 s) and all other weapons check EnemyOnKnockBack (0.1 s).
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Gatling particles appear at the bullet's own transform; all other weapons use
            // PointImpact.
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
    /// Example at player level 3: PLDamage is 6.5 and MaxHP is 24, so one hit leaves 17.5 and a
    /// target fill of about 0.73.
    /// </summary>
    public void DownHP()   //STANDRD BULLET
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()   //GRENADE
    {
        // Fixed damage that ignores level; at level 3 one grenade (25) removes all 24 health.
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()   //SPLASH
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()   //BULLET B
    {
        // B and D both add 3 to PLDamage; C adds 2 and E adds 7.
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()   //BULLET c
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()   //BULLET d
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()   //BULLET e
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat is delayed 0.1 s through Invoke. The damage sound plays only when the enemy survives
    /// the hit.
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

    /// <summary>
    /// The fraction can go below 0 after an overkill hit; this method only moves the target and
    /// does not change the bar.
    /// </summary>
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
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawning and scoring below still run. A
    /// defeat adds 35 experience and 45 score.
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

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
        PlayerScript.Score = PlayerScript.Score + 45;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5 and MaxHP = (PLDamage + 0.5) × 2 + 10 for every level below 25.
    /// For example, level 3 gives 6.5 and 24, and level 24 gives 48.5 and 108. From level 25 the
    /// multiplier is 1, so level 25 gives 50.5 and 61.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;


        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 10;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and blocks chasing and most weapons; EnemyKnockBack lasts 0.3 s
    /// and blocks gatling hits.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.10f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.20f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite for 0.1 s, then makes it semi-transparent white for 0.1 s, then restores
    /// it, 0.2 s in total.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Yellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = Yellow;
        yield return new WaitForSeconds(0.1f);
        Color Y = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = Y;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = Normal;

    }

    /// <summary>
    /// Editor-only drawing of the four radii, all centered on the enemy.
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
