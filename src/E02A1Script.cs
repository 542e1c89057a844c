/*
 * Drives one ranged enemy on each physics step: it measures its distance to the object tagged
 * Player and chases within rangePersecution unless it is knocked back, attacking or blocked by
 * PlayerScript.ToEvent. It also turns to face the player and fires a two-shot volley when in
 * attack range. Trigger hits take a fixed damage picked by the projectile's tag, start a short
 * knockback and a colour flash, and pass to CheckHP, which schedules EnemyDefeat once HP is at or
 * below zero. Start and EnemyDefeat keep StageTimeScript.NoEnemiesOnField in step by adding and
 * removing one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Ranged enemy that chases the player, fires two projectiles per attack, shows an HP bar and
/// grants experience and points on defeat. faceLeft and enemyDefeated are static, so every live
/// instance of this class reads and writes the same facing and defeat state.
/// </summary>
public class E02A1Script : MonoBehaviour
{
    /// <summary>
    /// Start replaces this with the value EnemyMaxHP picks from the player's level, so the
    /// inspector value only matters until then.
    /// </summary>
    public float MaxHP = 7f;
    private Transform player;
    public float enemyStandardSpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate per second at which the HP bar fill moves toward its target. With a physics step of
    /// 0.02 s that is 2 per step, more than the whole 0–1 range, so the bar reaches its target in
    /// one step.
    /// </summary>
    private float speed = 100f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Drop timer state that RandomizeDrop cycles 0→1→2→0; EnemyDefeat spawns an orb only while it
    /// is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Distance from the player to this body, recomputed each physics step and compared against the
    /// range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all instances; the attack, range,
    /// knockback and move flags are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    private void Start()
    {
        // Matched by the decrement in EnemyDefeat, so the stage count includes this enemy from
        // spawn until defeat.
        StageTimeScript.NoEnemiesOnField++;

        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            // Example: with the purchase, the default chase speed of 2.5 becomes 1.5 units per
            // second.
            enemyStandardSpeed--;
        }

        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Example: PlayerLevel 12 gives MaxHP 25 and actualHP 25, so the starting ratio is 1.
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

        // The bar starts full: actualHP equals MaxHP here, so both the fill and the target end at
        // 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            // The chase below takes its speed only from the knockback flag; the distance-based
            // choice further down overwrites enemySpeed after the move.
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // The chase needs all four conditions, and Attack stays true for three seconds after a
        // volley, so the enemy holds still for that time. MoveTowards caps each step at enemySpeed
        // × step time, e.g. 2.5 × 0.02 = 0.05 units.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPosition = new Vector2(player.position.x, player.position.y);
            Vector2 nextPosition = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(nextPosition);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Trace with rangeAttack 3 and rangeClose 1: at distance 2 OnRange becomes true if ToEvent
        // is 0; if ToEvent is nonzero, all three tests fail and OnRange keeps its old value. At
        // 0.5 with ToEvent nonzero it becomes false, and at exactly 3 nothing changes.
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

        // Mirrors the body on x so it faces the player, and mirrors the HP canvas with the same
        // sign. faceLeft is static, so the last enemy to run this step sets it for all.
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

        // A new coroutine starts every step; RandomizeDrop decides which of them wait.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Fires one projectile at once and a second one 0.5 s later through Invoke. Setting Attack
    /// first blocks re-entry until CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {

            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, giving at most one volley per 3 s
    /// per enemy.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Only a coroutine started while i is 0 waits. It sets i to 1 after one second, to 2 after
    /// another, and back to 0 after two more; one started while i is 1 or 2 ends at once. The
    /// nested ifs always hold because i was just assigned.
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
        // Gatling hits are guarded by EnemyKnockBack, which stays set for 0.3 s, and spawn hit
        // particles at the projectile. Every other tag is guarded by EnemyOnKnockBack, set for 0.1
        // s, and uses PointImpact.
        if (col.tag == "BulletGatlingun")
        {

            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        // Damage by tag: Bullet 27, BulletB 17, BulletC 18, BulletD 23, BulletE 24, Grenade 25,
        // Splash 15; Gatling hits also go through DownHP, so they deal 27.
        if (col.tag == "Bullet")
        {

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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

            if (EnemyOnKnockBack == false)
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
    /// Example: MaxHP 22 and a Bullet hit give 22 − 27 = −5 and a ratio of about −0.23. CheckHP
    /// then schedules defeat, and EnemyHPController clamps actualHP to 0 on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 27;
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
        actualHP -= 17;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPc()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {
        actualHP -= 23;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe()
    {
        actualHP -= 24;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Bands are half-open: below 5 → 22, 5–9 → 23, 10–14 → 25, 15–19 → 26, 20–24 → 27, 25 and
    /// above → 29. Example: level 10 falls in the third band and gives 25.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 22;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = 23;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = 25;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = 26;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = 27;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 29;
        }
    }

    /// <summary>
    /// enemyDefeated is static, so any hit on any enemy clears it for every instance. The 0.1 s
    /// delay lets the hit particles and colour flash start before the object is removed.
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

    /// <summary>
    /// Only stores the target; EnemyHPController moves the bar toward it each physics step.
    /// </summary>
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

        // These clamps run after the damage ratio has already gone to RefreshHP, so they affect
        // later reads of actualHP, not the bar target.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat()       //Metódo do Morrer do Enemy
    {
        // Destroy takes effect after the current update, so the spawns and rewards below still run
        // in this call.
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


        // Each defeat adds 15 experience and 12 points to the static player totals.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;

        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// While EnemyOnKnockBack is set, FixedUpdate uses closeSpeed and skips the chase, and hits
    /// from every tag except the gatling one are ignored.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // The three colour steps span 0.2 s and end at opaque white, so overlapping flashes from
        // quick hits still finish at full colour.
        Color colourDamage = new Color(1, 1, 0.66666667f, 1);
        spriteRenderer.color = colourDamage;
        yield return new WaitForSeconds(.1f);
        Color startColour = new Color(1, 1, 1, 0.70588235f);
        spriteRenderer.color = startColour;
        yield return new WaitForSeconds(.1f);
        Color startColourB = new Color(1, 1, 1, 1);
        spriteRenderer.color = startColourB;
    }

    /// <summary>
    /// Draws wire circles for the four radii around the current position.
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
