/*
 * Drives one ranged enemy. Each physics step it chases the tagged player within rangePersecution,
 * turns to face them, and fires two projectiles when they come inside rangeAttack, then waits out
 * a cooldown. Start scales its health and base hit damage from PlayerScript.PlayerLevel.
 * OnTriggerEnter2D turns tagged hits into HP loss, a short knockback lock and a color flash. HP
 * changes go through RefreshHP, which sets a target fraction that EnemyHPController moves the bar
 * toward. At zero HP a delayed EnemyDefeat removes the object, may spawn an orb and a recovery
 * drop, and adds experience and points to PlayerScript's static counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// faceLeft and enemyDefeated are static and shared by all instances of this class; each enemy
/// keeps its own hit, attack and knockback flags.
/// </summary>
public class E02A6Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Start replaces MaxHP through EnemyMaxHP at every player level, so this initializer and any
    /// inspector value are not used in play.
    /// </summary>
    public float MaxHP = 7f, actualHP;
    /// <summary>
    /// closeSpeed replaces enemyStandardSpeed in enemySpeed while a knockback is active.
    /// </summary>
    public float enemyStandardSpeed = 2.5f, enemySpeed, closeSpeed;

    /// <summary>
    /// speed is how fast the HP bar fill moves toward actualState, in fill units per second.
    /// </summary>
    private float inicialSpeed = 2f, speed = 100f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 3.0f;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// i cycles 0, 1, 2 under RandomizeDrop; EnemyDefeat spawns an orb only when it reads 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// The knockback, attack and movement flags live on each object.
    /// </summary>
    public static bool faceLeft,
                           enemyDefeated;
    public bool OnRange,
                           Attack,
                           EnemyOnKnockBack,
                           EnemyKnockBack,
                           CanMove;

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
    /// PLDamage is the base damage one hit deals, derived from the level copied into PLD.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // With the purchase flag at 1, speed drops by one unit, e.g. the default 2.5 becomes 1.5.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }
        // This sets the global physics matrix, so layers 9 and 10 stop colliding for every object
        // in the scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is copied, since it sets both MaxHP and PLDamage.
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
        // With actualHP equal to MaxHP the bar starts full at 1, and RefreshHP sets the same
        // target, so EnemyHPController has nothing to animate at first.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);

        // This distance drives the chase, close-speed and attack-range checks below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Chasing pauses during knockback, during the whole 3 s attack cooldown while Attack is
        // true, and while PlayerScript.ToEvent is not 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime); //velocidad independiente FPS
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // OnRange keeps its previous value when the distance equals rangeAttack exactly, or when
        // ToEvent is not 0 and the player is at least rangeClose away but inside rangeAttack.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
            OnRange = false;

        // A player at the same x counts as on the left; the canvas x scale flips sign together
        // with the body.
        if (player.position.x <= transform.position.x)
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
        // A new RandomizeDrop run starts on every physics step, so several runs overlap and share
        // i.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {

        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            
            // Two shots per volley: one now and one 0.5 s later, each taking ProjectilSpawn's pose
            // at the moment it is made.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by this name string, so renaming SpawnProjectil means
            // changing the string too.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, when the second shot leaves; Attack clears 2.5 s later, so a
    /// new volley can start at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run starting with i at 0 takes 4 s: i becomes 1 after 1 s, 2 after another 1 s, and 0
    /// after 2 s more. A run starting with any other value ends at once.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated on EnemyKnockBack, which lasts 0.3 s, and place particles at the
        // bullet itself; every other tag is gated on EnemyOnKnockBack, which lasts 0.1 s, and uses
        // PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos      = col.transform;
            
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Damage must land before CheckHP reads actualHP; the same order of damage, check,
            // knockback and flash repeats for each tag.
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
        // Grenade and Splash deal a flat 25 and 15, whatever the player level.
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

    public void DownHP()
    {
        // Base damage. The B to E variants add 2, 3, 5 and 6. At level 3, PLDamage is 6.5, so
        // DownHPb takes 8.5 from 22 and RefreshHP gets about 0.614.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);
    }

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

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is 2 × level + 0.5, so level 3 gives 6.5.
        PLDamage = PLD * 2 + 1 - 0.5f;

        // Below level 20 every band multiplies by 3, so level 3 gives (6.5 + 0.5) × 3 + 1 = 22.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        // From level 20 the multiplier is 2, and from level 25 it is 1. Level 20 gives 41 × 2 + 1
        // = 83; level 25 gives 51 + 1 = 52.
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 1 + 1;
        }
    }

    public void CheckHP()
    {
        // enemyDefeated is static, so this clears it for every instance.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // EnemyDefeat runs 0.1 s later, called by name through Invoke; the killing hit plays
            // no damage sound.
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
        actualState = (healthPercentage);
    }

    void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step, one call
            // may move the fill by 2, more than its whole range, so the bar jumps straight to the
            // target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // These clamps run after RefreshHP, so an overkill hit has already set a target fraction
        // below 0.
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
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // This class never writes DropRecovery, so its inspector value decides the recovery drop.
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;
    }

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack blocks the chase and most hit tags for 0.1 s, while EnemyKnockBack
        // blocks Gatling hits for 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // The flash lasts 0.2 s: a tint, then partly transparent white, then opaque white,
        // overwriting any color set elsewhere.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Draws the four range circles in the Scene view; play does not depend on it.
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
