/*
 * Runs one enemy's behaviour each physics step: it picks a walking animation from the player's
 * direction, chases while the player is within rangePersecution, mirrors itself to face the
 * player, and fires a two-shot volley when the player is inside rangeAttack. Tagged trigger hits
 * subtract damage scaled from PlayerScript.PlayerLevel, then start the knockback and flash
 * coroutines, and CheckHP schedules EnemyDefeat once HP reaches zero. The HP bar never reads
 * actualHP directly: RefreshHP stores a target fill and EnemyHPController moves the bar toward it.
 * PlayerScript's static ToEvent pauses chasing and attacking whenever it is nonzero, and
 * EnemyDefeat adds to PlayerExp and Score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player and fires two shots when close. faceLeft and enemyDefeated are
/// static, so every instance of this script shares them; Start resets enemyDefeated for any
/// other instance already alive. The other flags are per enemy.
/// </summary>
public class E09V3GScript : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start; every distance, direction and facing check reads it.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// EnemyHPController clamps this to 0..MaxHP each step, but RefreshHP has already taken its
    /// ratio from the unclamped value.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Phase of the RandomizeDrop timer: 0, 1 or 2; EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Keeps the inspector value unless the player level is exactly 5, 10, 15, 20 or 25 (see
    /// EnemyMaxHP).
    /// </summary>
    public float MaxHP = 7;
    public float enemySpeed = 5;  
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;
    /// <summary>
    /// Only the exact value 1 makes EnemyDefeat spawn DropRecoveryPrefab.
    /// </summary>
    public float DropRecovery;
    private float inicialSpeed = 2;
    public float[] RandomDrop;
    /// <summary>
    /// World-unit distance from the player to this rigidbody, refreshed every physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Bar fill rate per second; 100 × 0.02 s (Unity's default fixed step) gives 2 per step, more
    /// than the bar's 0..1 range, so the fill reaches its target in one step.
    /// </summary>
    private float speed = 100;
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    /// <summary>
    /// Lasts 0.1 s after a hit; it stops chasing and blocks every hit type except the gatling
    /// bullet.
    /// </summary>
    public bool EnemyOnKnockBack = false;
    /// <summary>
    /// Lasts 0.3 s after a hit and blocks only gatling-bullet hits.
    /// </summary>
    public bool EnemyKnockBack = false;
    public bool CanMove = true;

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

    Transform colPos;

    public float PLD;
    /// <summary>
    /// Base damage per hit, from PLD × 2 + 0.5; the bullet variants add a fixed bonus to it.
    /// </summary>
    public float PLDamage;


    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill for EnemyHPBarr, written by RefreshHP as actualHP / MaxHP.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Probe point one unit from the enemy toward the player, used only to choose the move
    /// animation.
    /// </summary>
    [SerializeField]
    private Vector2 enemyPosition;

    void Start()
    {
        // Layer collision settings are global to the physics world, so every instance repeats the
        // same call.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is copied from MaxHP, since it may replace MaxHP.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        // Assigning a Vector2 sets the z coordinate to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false; 

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // An object tagged Player must exist when Start runs, or reading .transform fails.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // The bar starts at actualHP / MaxHP = 1, and RefreshHP sets the same target, so
        // EnemyHPController has nothing to move at first.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);


    }

    void FixedUpdate()
    {
        // A difference in x always wins; y decides only when both x values are exactly equal.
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

        // While ToEvent is nonzero no branch runs, so the direction bools keep their last values.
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

        // This knockback check sets the speed that the move below uses.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // With enemySpeed 5 and a 0.02 s step, MoveTowards advances at most 0.1 units and never
        // passes the player's position.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 m_target = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, m_target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;       

        } else {

            enemySpeed = 5;

        }


        // Attack has the last say on enemySpeed for this step; the next step starts again from the
        // knockback check.
        if (Attack == true)
        {
            
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 5;
        }


        animator.SetBool("Move", true);      


       

        // The max HP label is rewritten every step, not just once in Start.
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // If ToEvent is nonzero and the player is within rangeAttack, the last branch clears
        // OnRange only when the player is also within rangeClose; otherwise OnRange keeps its
        // previous value.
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



        // At equal x the scale and the static faceLeft stay unchanged; faceLeft ends up holding
        // whichever instance ran last.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // CanvasE always gets the opposite x sign to the enemy's own scale.
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1);
        }


        Attacking();

        // A new RandomizeDrop coroutine starts on every physics step.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);

    }

    private void Attacking()
    {
        // Attack blocks another volley until CanAttack clears it, so volleys come at least 3
        // seconds apart.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;

            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);           
            // Invoke looks the method up by name, so this string must match SpawnProjectil
            // exactly; it fires the second shot 0.5 s after the first.
            Invoke("SpawnProjectil", 0.5f);          
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// Sets CanMove back 0.5 s after the volley, then clears Attack 2.5 s later, 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {

        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;

    }

    /// <summary>
    /// A run that finds i at 0 sets it to 1 after one second, to 2 after another second, and back
    /// to 0 two seconds later. Runs that find i nonzero end at once, so whether an orb drops
    /// depends on when the enemy dies.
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
    /// A collider has a single tag, so at most one of these branches runs per contact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
          
            colPos = col.transform;
            // Only gatling hits put particles at the bullet's own position; the others use
            // PointImpact.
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
        }if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }if (col.tag == "BulletE" && EnemyOnKnockBack == false)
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
    /// At level 5, PLDamage is 10.5, so a plain Bullet takes 48 HP down to 37.5 and RefreshHP
    /// receives 0.78125.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade and Splash damage is a flat amount that does not scale with player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At level 5, BulletB deals 10.5 + 6 = 16.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// enemyDefeated is static, so this also resets it for every other instance.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The damage sound plays only when the enemy survives the hit; a fatal hit defers the
            // defeat by 0.1 s instead.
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
    /// The bar moves toward actualState by at most speed × deltaTime per call; Image clamps
    /// fillAmount to 0..1, so overkill still shows as empty.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run with
    /// valid transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // i comes from the RandomizeDrop timer, so the orb drop depends on the moment of death.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards are added to PlayerScript's static counters: 18 experience and 16 score per
        // kill.
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;

    }

    /// <summary>
    /// At level 10, PLDamage = 10 × 2 + 1 − 0.5 = 20.5 and MaxHP = (20.5 + 0.5) × 3 + 10 = 73;
    /// levels between the listed steps keep the inspector MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 15;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 5;
        }
    }

    /// <summary>
    /// Each hit starts its own copy, so an earlier copy can clear flags while a later knockback is
    /// still running.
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
    /// Lowers the blue channel for 0.1 s, then shows the sprite at alpha 180/255 for 0.1 s, then
    /// restores plain white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, (170f/255f), 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, (180f/255f));
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Draws only the vision, close and attack radii; the shoot and persecution ranges are not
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
