/*
 * Drives one enemy that chases the player, fires projectiles when close, takes damage from tagged
 * player shots, and on death spawns effects and loot and pays out experience and score. Start adds
 * the enemy to the stage's enemy count, picks max HP from the player level and fills the HP bar.
 * Each physics step, FixedUpdate picks a movement animation, moves toward the player inside the
 * pursuit range, places the HP canvas, turns to face the player and calls Attacking.
 * OnTriggerEnter2D sends each hit through a DownHP variant and CheckHP, which schedules
 * EnemyDefeat once HP reaches zero. Flags set by coroutines (Attack, CanMove, EnemyOnKnockBack,
 * EnemyKnockBack) gate movement and damage over time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E08V3CScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// The default of 7 is replaced in Start only when the player level is exactly 5, 10, 15, 20 or
    /// 25; any other level keeps the inspector value.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;
    public float enemySpeed = 4.5f;
    private float inicialSpeed = 2f;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    /// <summary>
    /// RandomizeDrop sets this to 1, then 2, then back to 0 after waits of 1, 1 and 2 seconds;
    /// EnemyDefeat spawns the orb only when it reads 2.
    /// </summary>
    private int i = 0;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// The recovery item spawns only when this equals exactly 1; nothing in this class assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance reads and writes the same values; a
    /// hit or attack on one enemy affects only its own movement and attacks.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    /// <summary>
    /// EnemyOnKnockBack clears after 0.1 s and stops pursuit and most hits; EnemyKnockBack stays
    /// set for 0.3 s and blocks only BulletGatlingun hits.
    /// </summary>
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
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target bar fill from 0 to 1, set by RefreshHP. With speed 100 and a physics step of 0.02 s,
    /// the fill may move 2 units per step, more than the whole bar, so it reaches the target in a
    /// single step.
    /// </summary>
    private float actualState;
    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField] Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Paired with the decrement in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField += 1f;
        // This setting is global to the 2D physics world, so it applies to every object on these
        // two layers, not just this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);//enemigo y player
        // Must run before actualHP is set, so HP starts full at the level-based maximum.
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
        // Only the final fill assignment and the RefreshHP call decide the starting state: both
        // end at actualHP / MaxHP, which is 1 because HP was just set to MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed timestep, so speeds and bar easing here
    /// scale per physics step.
    /// </summary>
    private void FixedUpdate()
    {

        //MOVIMIENTOS DEL  PETARDO
        if (player.position.x < transform.position.x)
        {
            // enemyPosition is a point one unit from the enemy toward the player, and the
            // horizontal direction wins. For example, with the player at (3,5) and the enemy at
            // (3,0), x is equal, so it becomes (3,1) and MoveUp is chosen. If both axes match, it
            // stays on the enemy and no direction bool changes.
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

        // While PlayerScript.ToEvent is nonzero, no branch runs and the previous direction bools
        // stay as they were.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        //If En On Knock Back ( Zero to Nothing )
        if (EnemyOnKnockBack)
        {
            // The move below uses the value set here. The later speed assignments come after the
            // move and are overwritten here on the next step.
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // MoveTowards never overshoots: at 4.5 units per second and 0.02 s per step, the enemy
        // covers 0.09 units per step and stops exactly on the player's position.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);

            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }
        if (Attack)
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // OnRange becomes true only inside rangeAttack while no event is active; Attacking reads
        // it at the end of this step.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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

        //Change the Eneny facing
        if (player.position.x < transform.position.x)
        {
            // The x scale sign mirrors the sprite, and the canvas scale uses the same sign.
            // faceLeft is static, so it holds whichever enemy ran this code last.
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

        // A new coroutine starts every physics step; only the ones that start while i is 0 change
        // anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Fires one projectile at once and a second 0.5 s later. Invoke finds SpawnProjectil by its
    /// name string, so renaming it breaks the second shot without a compile error. Attack stays
    /// true for 3 s, which blocks another volley and pursuit, so a volley is at most two
    /// projectiles every 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s, and Attack clears after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Each inner check is true right after the assignment before it, so once i is 0 this runs as
    /// one straight 4-second sequence.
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
    /// Each tag has its own check, but a collider has one tag, so at most one branch runs per
    /// contact. Gatling hits place particles at the bullet and are blocked for 0.3 s; every other
    /// tag uses PointImpact and is blocked for 0.1 s.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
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
    /// Damage per tag: Bullet and BulletGatlingun 23, Grenade 20, Splash 18, BulletB 28, BulletC
    /// 33, BulletD 39, BulletE 46. For example, with MaxHP 52 one Bullet leaves 29, a target fill
    /// of about 0.56. With the default MaxHP of 7, any single hit brings HP to zero or below.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 23f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 20f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 18f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 28f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 33f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 39f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 46f;//normal state leve 2 damage
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// HP can be negative here; EnemyHPController clamps it to 0 on a later step. A killing hit
    /// plays no damage sound, and EnemyDefeat runs 0.1 s later through a name-based Invoke.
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
        {//sonido golpe
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Stores only the target fraction; EnemyHPController moves the bar toward it.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// The bar eases first and HP is clamped afterwards, so a hit that drives HP below zero still
    /// sets a target computed from the negative value.
    /// </summary>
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
    /// Unity delays Destroy until the end of the frame, so the spawns and rewards below still run.
    /// Each defeat gives 18 experience and 16 score.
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
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 16f;
        StageTimeScript.NoEnemiesOnField -= 1f;
    }
    /// <summary>
    /// The checks are exact matches and none of the levels overlap, so at most one assignment
    /// applies.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 52;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 56;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 60;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 65;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 70;
        }
    }
    /// <summary>
    /// Both flags are set together; EnemyOnKnockBack clears at 0.1 s and EnemyKnockBack at 0.3 s.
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
    /// The sprite is tinted, then partly transparent, then back to opaque white, over 0.2 s in
    /// total.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// Draws only the vision, close and attack radii; the pursuit and shooting ranges are not
    /// drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
