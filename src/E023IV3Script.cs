/*
 * Drives a ranged enemy that chases the player, shoots when close, takes damage from tagged
 * triggers and dies with rewards. Start scales MaxHP from the player's static level and fills the
 * HP bar. FixedUpdate then picks a facing and animation, moves the body toward the player inside
 * the chase range, sets OnRange and calls Attacking. OnTriggerEnter2D lowers HP through one of the
 * DownHP methods, then CheckHP either plays a sound or schedules EnemyDefeat, while two coroutines
 * run knockback and a hit flash. Static PlayerScript fields (ToEvent, PlayerLevel, PlayerExp,
 * Score) are read and written as shared state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E023IV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7;
    public float actualHP;
    public float enemySpeed = 3;
    public float enemyStandardSpeed;
    public float closeSpeed;
    private float inicialSpeed = 2f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// Drop cycle counter stepped 0, 1, 2 by RandomizeDrop; EnemyDefeat reads it to decide the orb
    /// drop.
    /// </summary>
    private int i;
    /// <summary>
    /// A recovery item is spawned on defeat only when this equals 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance from the player to the rigidbody, recomputed every physics step and compared
    /// against the range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so one value is shared by every instance of this
    /// script in the scene; the other flags belong to each enemy.
    /// </summary>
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
    /// <summary>
    /// Base damage one bullet deals, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio for the HP bar; EnemyHPController eases the bar toward it.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Bar easing rate per second, multiplied by deltaTime in each step.
    /// </summary>
    private float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// A point one unit from the enemy toward the player, used only to choose the movement
    /// animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

    private void Start()
    {
        ///////Upgrade Shop///////
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            // A shop upgrade value of 1 lowers enemyStandardSpeed by one.
            enemyStandardSpeed -= 1;
        }
        else
        {
            enemyStandardSpeed -= 0;
        }
        ///////Upgrade Shop///////

        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set so the enemy starts at the level-scaled MaxHP rather
        // than the inspector value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so each newly started enemy resets it for all instances.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object carries the Player tag, because FindGameObjectWithTag then returns
        // null.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP here, so the bar starts full and RefreshHP stores the same target
        // of 1.
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        //////// Direction ////////
        if (player.position.x < transform.position.x)
        {
            // Horizontal offset is tested first, so the vertical cases are reached only when the x
            // positions are exactly equal.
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
            // Reached only when both coordinates match the player's; enemyPosition is then the
            // enemy's own position and none of the animation branches below change the bools.
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        //////// Direction ////////

        //////// Animations ////////
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0) //LEFT
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0) //RIGHT
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0) //DOWN
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0) //UP
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        //////// Animations ////////

        playerPos = Vector2.Distance(player.position, rb2D.position);
        //////// Attack & Persecute ////////

        if (EnemyOnKnockBack == true)
        {
            // During the short knockback window the speed swaps to closeSpeed and the chase block
            // below is skipped.
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) //Range To Persecute Player
        {
            Vector2 playerP = new Vector2(player.position.x, player.position.y);
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at 0.02 s and speed 3
            // the body moves 0.06 units per step.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerP, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        if (Attack == true)
        {
            enemySpeed = 0f;
        }
        // This check runs last, so enemySpeed for the next step ends as 0 while attacking and 3
        // otherwise, whatever the rangeClose check set.
        if (Attack == false)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);
        // The text and bar are refreshed every physics step, so a changed MaxHP appears at once.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // A distance exactly equal to rangeAttack matches neither first branch and keeps the
        // previous OnRange value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) //Range Attack Tile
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

        if (player.position.x < transform.position.x)
        {
            // A negative x scale mirrors the sprite; the canvas scale is mirrored in step.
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

        // A new coroutine starts every physics step; each one advances i only if it finds i at 0.
        StartCoroutine(RandomizeDrop());
        int RandomDr = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile at once and a second 0.5 s later, then CanAttack blocks new volleys, so
    /// one volley happens at most about every 3 s.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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
    /// Movement is allowed again after 0.5 s, but Attack stays true until 3 s after the volley
    /// began, which also holds enemySpeed at 0.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Holds i at 0 for 1 s, at 1 for 1 s and at 2 for 2 s, then returns it to 0, so an orb drops
    /// only if defeat lands in a window where i is 2.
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
        // Gatling bullets are gated by EnemyKnockBack, which lasts 0.3 s, and spawn hit particles
        // at the bullet itself; the other tags use the 0.1 s EnemyOnKnockBack gate and the fixed
        // PointImpact point.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied before CheckHP so the defeat test sees the new HP.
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
    }
    /// <summary>
    /// Each variant subtracts from actualHP and passes the raw ratio to RefreshHP; clamping happens
    /// later in EnemyHPController. At player level 1, PLDamage is 2.5, so a Bullet takes 2.5 and a
    /// BulletE 8.5 from a MaxHP of 10.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Level 1 gives PLDamage 2*1+1-0.5 = 2.5 and MaxHP (2.5+0.5)*3+1 = 10; level 20 gives 40.5 and
    /// (41)*2+1 = 83; level 25 gives 50.5 and 51+1 = 52. Levels above 5 that are not multiples of 5
    /// keep the inspector MaxHP.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        if (PlayerScript.PlayerLevel == 5)
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        if (PlayerScript.PlayerLevel == 10)
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        if (PlayerScript.PlayerLevel == 15)
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        if (PlayerScript.PlayerLevel == 20)
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        if (PlayerScript.PlayerLevel == 25)
            MaxHP = ((PLDamage + 0.5f) * 1) + 1;
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Defeat is scheduled 0.1 s later instead of running now, so the hit particles and
            // flash start first.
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
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step is speed times deltaTime; at a 0.02 s step that is 2, larger than the whole
            // 0 to 1 range, so the bar reaches its target in one call.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        // Clamping comes after RefreshHP has used the unclamped ratio.
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and reward updates below
        // still run.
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
        // Rewards go to static player fields, so every defeated enemy adds to the same totals.
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12; //Score
    }

    /// <summary>
    /// Two flags with different lengths: EnemyOnKnockBack stops chasing and most hits for 0.1 s,
    /// EnemyKnockBack stops gatling hits for 0.3 s.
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
    /// Tints the sprite, then makes it part transparent, then restores plain white, each stage
    /// lasting 0.1 s.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1f, 1f, 0.66666666666667f, 1f);
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);
        Color semiCover = new Color(1f, 1f, 1f, 0.705882352941176f);
        spriteRenderer.color = semiCover;
        yield return new WaitForSeconds(0.1f);
        Color normal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = normal;
    }

    /// <summary>
    /// Draws the four range circles in the editor for tuning; it has no effect on play.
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
