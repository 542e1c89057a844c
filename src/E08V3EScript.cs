/*
 * An enemy controller that, on each physics step, turns and animates toward the player, chases
 * within rangePersecution and fires projectiles once within rangeAttack. Hits from tagged triggers
 * subtract HP by per-tag amounts, open a short knockback window and flash the sprite, and then
 * CheckHP either plays a damage sound or schedules EnemyDefeat. HP changes only store a target
 * ratio through RefreshHP, and EnemyHPController moves the bar's fillAmount toward it each step.
 * Start reads PlayerScript.PlayerLevel to size MaxHP and the base damage, and defeat adds
 * experience and score to PlayerScript's static fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases, shoots and takes typed damage. Its static flags are shared by every instance
/// in the scene; the state flags belong to each enemy, and its Start resets them.
/// </summary>
public class E08V3EScript : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start and read on every FixedUpdate, so a Player-tagged object must exist
    /// when this enemy starts.
    /// </summary>
    Transform player;
    /// <summary>
    /// This default is kept unless the player level is exactly 5, 10, 15, 20 or 25, which are the
    /// only levels EnemyMaxHP rewrites it for.
    /// </summary>
    public float MaxHP = 7;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// EnemyHPController clamps this to the range 0 to MaxHP on each step, after the bar has been
    /// moved.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// RandomizeDrop steps this through 0, 1 and 2, and EnemyDefeat drops an orb only when it reads
    /// 2.
    /// </summary>
    int i;
    public float enemySpeed = 4.5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, visible to other scripts and to every other copy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// Stays true for 3 s after a shot, set back by CanAttack; while it is true the enemy neither
    /// chases nor starts another shot.
    /// </summary>
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; most bullet tags check this flag, so further hits are ignored
    /// only during that window.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Stays true for 0.3 s after a hit; only BulletGatlingun hits check it, so they need the
    /// longer gap.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;
    private float inicialSpeed = 2;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    /// <summary>
    /// This is the bar's change rate per second. With a 0.02 s step it allows 2 units per step,
    /// more than the whole 0 to 1 fill range, so the bar reaches its target in a single step.
    /// </summary>
    float speed = 100;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The target fill ratio that RefreshHP stores and EnemyHPController moves the bar toward.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Turns off collisions between these two layers for the whole 2D physics world, not only
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set so that HP starts at the level-scaled maximum.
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
        EnemyHPBarr.fillAmount = 1;
        // Setting the fill and the target to the same ratio stops the controller from animating
        // the bar on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    [SerializeField] private Vector2 enemyPosition;
    private void FixedUpdate()
    {
        // Perseguir enemigo
        if (player.position.x < transform.position.x)
        {
            // Horizontal direction wins; vertical is chosen only when the x positions are exactly
            // equal. For the player at (3, 5) and the enemy at (0, 0) this gives (1, 0), so
            // MoveRight is chosen.
            enemyPosition.x = transform.position.x - 1;
            enemyPosition.y = transform.position.y;
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition.x = transform.position.x + 1;
            enemyPosition.y = transform.position.y;
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition.x = transform.position.x;
            enemyPosition.y = transform.position.y - 1;
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition.x = transform.position.x;
            enemyPosition.y = transform.position.y + 1;
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition.x = transform.position.x;
            enemyPosition.y = transform.position.y;
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition.x = transform.position.x;
            enemyPosition.y = transform.position.y;
        }

        // The four direction flags are set exclusively; while PlayerScript.ToEvent is not 0 none
        // are touched, so the last direction stays in place.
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

        //Enemy OnKnockBack
        if (EnemyOnKnockBack == true)
        {
            // The speed set by this block is what the chase below uses.
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 4.5f;
        }


        //Perseguir Enemigo
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Moves enemySpeed times Time.deltaTime toward the player, for example 4.5 × 0.02 = 0.09
        // units per step, through MovePosition so the Rigidbody2D handles the motion.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y); 
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        if (Attack)
        {
            enemySpeed = 0;
        }

        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // When ToEvent is not 0 and the player is inside rangeAttack, the last branch clears
        // OnRange if the player is also inside rangeClose; with the defaults 1.5 and 2 that covers
        // the whole case, so no shot starts during an event.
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

        // Flips the sprite by the sign of the x scale and gives the canvas the same sign. faceLeft
        // is static, so it holds whatever the last enemy to run wrote.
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

        Attacking();

        // Starts a new coroutine each step; only those that begin while i is 0 change anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // One projectile spawns at once and a second 0.5 s later through Invoke, which calls
        // SpawnProjectil by its name string, so renaming that method breaks the second shot.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s and Attack after another 2.5 s, so shots are at least 3 s
    /// apart.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    public GameObject DropRecoveryPrefab; public Transform SpawnDropRecovery;
    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 more s, so
    /// within one pass i is 2 during the last 2 s of the 4 s cycle.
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
    /// Each matching tag runs the same sequence: particles, HP loss, CheckHP, the knockback timers
    /// and the color flash. Only the gatling particles spawn at the bullet's own position; every
    /// other tag uses PointImpact.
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
    /// Damage by tag: Bullet deals PLDamage, BulletB and BulletC add 5, BulletD adds 6, BulletE
    /// adds 7, Grenade deals a flat 20 and Splash a flat 18. At level 5, PLDamage is 10.5, so
    /// BulletE deals 17.5.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 18;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage+5);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 5);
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
    /// Defeat is delayed 0.1 s through Invoke by method name. The damage sound plays only when HP
    /// is still above 0.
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
    /// Only stores the target, so the bar changes on the next EnemyHPController call and not here.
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
        // The clamp runs after the bar update, so the ratio stored by a hit that took HP below 0
        // is still negative.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the Instantiate calls that follow still
    /// read this object's spawn transforms. The orb drops only if i is 2 at this moment, and the
    /// recovery drop only if DropRecovery equals 1.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5. At level 10 that is 20.5, giving MaxHP = (20.5 + 0.5) × 3 + 20 =
    /// 83; at level 5 it is 10.5, giving 53.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1-0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage+0.5f) * 3) + 20;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }
    }

    /// <summary>
    /// Each hit starts its own copy, so overlapping copies can clear a flag that a newer hit has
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
    /// Tints the sprite yellow for 0.1 s, makes it translucent white for 0.1 s, then sets it opaque
    /// white, which replaces any color the sprite had before.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor;
        newColor = new Color(1, 1f, 0.6666667f, 1);
        spriteRenderer.color = newColor;

        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1f, 1f, 0.7058824f);
        spriteRenderer.color = newColor;

        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1f, 1f, 1);
        spriteRenderer.color = newColor;
    }

    /// <summary>
    /// Editor-only wire circles for rangeVision, rangeClose and rangeAttack around the enemy;
    /// rangePersecution is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
