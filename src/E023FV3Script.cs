/*
 * Runs one enemy that chases, shoots at and takes hits from the player, with health scaled from
 * the player's level. Start sizes health from PlayerScript.PlayerLevel and fills the health bar.
 * Each FixedUpdate then turns the enemy toward the player, moves it closer, updates the bar and
 * calls Attacking, which fires a two-projectile volley and blocks the next one for 3 seconds.
 * OnTriggerEnter2D maps each projectile tag to a Down method and then to CheckHP, which either
 * plays the hurt sound or schedules EnemyDefeat. PlayerScript.ToEvent must be 0 for the direction
 * animation, the chase and the attacks to run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E023FV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Default that is kept only when EnemyMaxHP matches none of its level rules.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;
    public float enemyStandardSpeed;
    /// <summary>
    /// The chase reads this speed, and FixedUpdate resets it every step to 0 while Attack is set
    /// and to 3 otherwise, so an inspector value applies to the first step's movement only.
    /// </summary>
    public float enemySpeed = 3f;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float closeSpeed;

    /// <summary>
    /// RandomizeDrop steps this through 0, 1 and 2, and EnemyDefeat spawns the orb only when it
    /// reads 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals 1. Nothing in this class assigns
    /// it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// Static, so every instance of this enemy writes the same flag, and it holds whichever
    /// instance updated last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared by all instances. CheckHP resets it to false on every hit.
    /// </summary>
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
    /// Level-based damage per hit, set in EnemyMaxHP. Most Down methods add a fixed bonus to it.
    /// </summary>
    public float PLDamage;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Health bar fill rate per second. At Unity's default 0.02 s physics step the bar can move 2
    /// per step, so it reaches any 0–1 target in one step.
    /// </summary>
    private float speed = 100f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the health bar. RefreshHP sets it and EnemyHPController moves the
    /// bar toward it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField] Vector2 enemyPosition;

    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed - 0;
        }

        // This is a global physics setting, so contacts between layers 9 and 10 stop for every
        // object in the scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // MaxHP has to be computed before actualHP copies it on the next line.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Reading .transform fails if no object carries the Player tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // The bar starts full. actualHP equals MaxHP at this point, so both the ratio and the
        // RefreshHP target are 1.
        EnemyHPBarr.fillAmount = 1;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // Position where enemy should look
        if (player.position.x < transform.position.x)
        {
            // Picks a point one unit from the enemy toward the player and favours the horizontal
            // axis. A player at (3, 5) seen from (0, 0) gives (1, 0), and the vertical axis
            // decides only when the x values are equal. When both coordinates match, the point is
            // the enemy's own position and no direction flag changes below.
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
            enemyPosition = new Vector2(transform.position.x , transform.position.y );
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x , transform.position.y );
        }

        //Make enemy look to player
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            // Only one direction flag is true at a time. While ToEvent is not 0 none of these
            // branches run, so the previous facing stays.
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

        if (EnemyOnKnockBack == true)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Moves at most enemySpeed times the physics step toward the player and never
            // overshoots. At speed 3 and a 0.02 s step that is 0.06 units.
            Vector2 targetLookTo = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetLookTo, enemySpeed * Time.deltaTime);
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
        // This check runs after the rangeClose check and overrides it. enemySpeed therefore ends
        // each step at 0 during a volley and at 3 otherwise, and the next step's chase uses that
        // value.
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);

        //Here we control the blood of the enemy
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar toward actualState and clamps actualHP to the range 0 to MaxHP.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Outside rangeAttack OnRange is false. A distance exactly equal to rangeAttack, or a
            // distance inside it while an event runs, keeps the old value unless the distance is
            // also below rangeClose. With the defaults of 1.5 and 2, rangeClose covers all of
            // rangeAttack, so both of those cases set it to false as well.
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




        //Flip the enemy in x
        if (player.position.x < transform.position.x)
        {
            // Facing left keeps the default scale and facing right mirrors x. The x sign of the
            // canvas scale switches along with it, and equal x positions change nothing.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(.2f, .2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-.2f, .2f, 1);
        }
        // Attacking reads the OnRange value set just above.
        Attacking();
        // A new RandomizeDrop starts on every physics step. Any started while i is not 0 end
        // immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }


    /// <summary>
    /// A volley needs OnRange set, Attack clear and no event running. Attack then stays true until
    /// CanAttack clears it, and while it is true the chase in FixedUpdate stops.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by name, so renaming SpawnProjectil stops the second
            // projectile without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());


        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, so a new volley starts at most
    /// every 3 seconds.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// Takes i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. Each
    /// nested check passes because it comes right after the assignment. Every coroutine that
    /// FixedUpdate starts while i is still 0 runs the same sequence on its own timing.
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



    //This has all the collisions of the enemy
    void OnTriggerEnter2D(Collider2D col)
    {
        //Collisions from other Bullet type, that have different damage
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Unlike the other tags, this branch is gated by the longer EnemyKnockBack window, and
            // it places the hit effect at the bullet's own position instead of at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            // CheckHP has to come after the damage so that it sees the new HP.
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        // Every remaining tag runs the same sequence of damage, CheckHP, knockback and flash,
        // differing only in the Down method. A collider has one tag, so at most one branch runs
        // per contact.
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
            // Grenade and Splash deal a fixed 12 and 9 whatever the player's level.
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
    //This applies the damage know
    public void DownHP()
    {
        // At player level 3, PLDamage is 6.5, so an enemy with MaxHP 22 falls on the fourth hit
        // (26 ≥ 22).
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
        // BulletB and BulletD add 3, BulletC adds 2 and BulletE adds 6 to the level-based damage.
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
    //This make enemies scale, depending of the player level
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage works out to twice the level plus 0.5, so level 3 gives 6.5 and level 20 gives
        // 40.5.
        PLDamage = PLD * 2 + 1 - 0.5f;
        // Levels below 5, and exactly 5, 10 and 15, use (PLDamage + 0.5) × 3 + 1, so level 3 gives
        // 22. Levels 20 and 25 use factors 2 and 1, giving 83 and 52. Any other level, such as 7,
        // leaves MaxHP at its inspector value.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 1 + 1;
        }
    }

    //This always check if the enemy actual hp are 0
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Defeat runs 0.1 s later through Invoke by name. The hurt sound plays only when the
            // enemy survives the hit.
            Invoke("EnemyDefeat", 0.1f);
            return;
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    //This applies the points earned in the actual blood of enemy
    public void RefreshHP(float healthPercentage)
    {

        // Only sets the target. The bar itself moves in EnemyHPController during FixedUpdate.
        actualState = healthPercentage;
    }
    //This control the blood of the enemy
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // MoveTowards never passes actualState, so the bar stops exactly on the target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here, after RefreshHP has already received the unclamped ratio.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
    //This trigger all drops and efects where enemy is defeat
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if i holds 2 at the moment of defeat.
        if (i == 2)
        {

            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 15 experience and 12 score to PlayerScript's static fields.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 12;
    }

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s in total. Both belong
        // to this enemy alone.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite for 0.1 s, shows it partly transparent for 0.1 s, then restores opaque
        // white. When flashes overlap, the last one to finish leaves the sprite white.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 1f);
    }




    //This draw de range of the enemy
    void OnDrawGizmos()
    {
        // Draws four of the ranges as editor-only green outlines. rangeShoot is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }




}
