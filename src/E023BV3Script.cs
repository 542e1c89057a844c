/*
 * Drives one ranged enemy through Unity's physics loop. Start counts it on the field, picks its
 * MaxHP from the player's level and fills its HP bar. Each FixedUpdate then picks a facing
 * animation, chases the player inside rangePersecution, fires a two-shot volley inside rangeAttack
 * and eases the HP bar toward the ratio stored by RefreshHP. Trigger hits subtract a per-tag
 * amount, open short knockback windows that block further hits and chasing, and call CheckHP,
 * which schedules EnemyDefeat once HP reaches zero. Chasing, facing animations and attacks all
 * need PlayerScript.ToEvent to be 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance per spawned enemy. The flags faceLeft and enemyDefeated are static, so every enemy
/// of this type shares them and the last one to write a flag wins; OnRange, Attack, the knockback
/// flags and CanMove belong to each enemy.
/// </summary>
public class E023BV3Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Used as is only for levels EnemyMaxHP doesn't match; every HP ratio divides by it, so a
    /// MaxHP of 0 would give infinite or NaN ratios.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP; 
    public float enemySpeed = 3f;
    public float enemyStandardSpeed;
    public float closeSpeed;

    //Drop Variables
    private int i = 0;

    public float DropRecovery;

    /// <summary>
    /// Only its length is read, in FixedUpdate.
    /// </summary>
    public float[] RandomDrop;

    /// <summary>
    /// Distance to the player, recomputed each physics step and used by the chase and attack range
    /// checks.
    /// </summary>
    public float playerPos;

    public static bool faceLeft = false;

    /// <summary>
    /// Set each step by the attack range test; Attacking reads it to start a volley.
    /// </summary>
    public bool OnRange;

    /// <summary>
    /// True for 3 s from the start of a volley until CanAttack clears it; while set, it blocks
    /// chasing and new volleys.
    /// </summary>
    public bool Attack;

    //Sistema de rangos
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    //Enemy Death
    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

    public bool CanMove;

    //Particles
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

    
    // Sistema Daño
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float inicialSpeed = 2f;
    /// <summary>
    /// Largest change of the bar's fill per second, used by EnemyHPController.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill ratio set by RefreshHP; it can drop below 0 after a killing hit.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    private void Start()
    {
        // Paired with the decrement at the end of EnemyDefeat.
        StageTimeScript.NoEnemiesOnField ++;

        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }else{
            enemyStandardSpeed = enemyStandardSpeed - 0;
        }

        // This is a global Physics2D setting, so it turns off collisions between layers 9 and 10
        // for every object in the scene, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is filled, since it may replace MaxHP. Levels below 5 get 36
        // and levels 5, 10, 15, 20 and 25 get fixed values, while any other level, such as 7 or
        // 30, keeps the MaxHP set on the component.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // An object tagged Player must exist when the enemy starts, or reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HP Enemies
        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Starts the bar full, since actualHP equals MaxHP here; RefreshHP then sets the same
        // ratio as the target that EnemyHPController eases toward.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Serialized so the chosen one-unit step shows in the inspector; it is recomputed every
    /// physics step.
    /// </summary>
    [SerializeField]
    Vector2 enemyPosition;

    private void FixedUpdate()
    {
        // Picks a one-unit step toward the player, with the horizontal axis taking priority. A
        // player at (5,2) and an enemy at (3,8) give (4,8), a rightward step, even though the
        // vertical gap is larger. The last two branches are reached only when both coordinates are
        // equal, and they leave enemyPosition on the enemy itself.
        if(player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);

        } else if(player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);

        } else if(player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);

        } else if(player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);

        } else if(player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);

        } else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // enemyPosition differs from the current position on one axis only, so exactly one branch
        // fires while the player is elsewhere. When the positions coincide or ToEvent is nonzero,
        // no branch fires and the Move bools keep their last values.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);

        }else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);

        }else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);

        }else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemyStandardSpeed = closeSpeed;

        } else if(EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chasing uses the enemySpeed left by the previous step, since the lines below rewrite it
        // afterwards. At 3 units per second and Unity's default 0.02 s fixed step, the body moves
        // 0.06 units per step.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {  
            Vector2 direction = new Vector2 (player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards (rb2D.position, direction, enemySpeed * Time.deltaTime);
            rb2D.MovePosition (newPos);
        }

        if(playerPos < rangeClose)
        {
            enemySpeed = 0;

        }else{
            enemySpeed = 3;
        }

        // These two checks run after the rangeClose test and one of them always applies, so the
        // speed carried into the next step is 0 while Attack is set and 3 otherwise.
        if(Attack)
        {
            enemySpeed = 0;
        }

        if(Attack == false)
        {
            enemySpeed = 3;
        }

        //Enemy Animator
        animator.SetBool("Move", true);


        //Enemy HP
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Moves the health canvas each step to one unit above CanvasPos, so it follows the body.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);


        //Enemy Attack
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;

        }else if(playerPos > rangeAttack)
        {
            OnRange = false;
            
        } else if (playerPos < rangeClose)
        {
            // Reached only when the distance is at most rangeAttack but the first test failed,
            // that is, at exactly rangeAttack or while ToEvent is nonzero. With the defaults of
            // 1.5 and 2, a player 1.0 away during an event lands here and OnRange is cleared.
            OnRange = false;
        }

        //Enemy Rotation
        if(player.position.x < transform.position.x)
        {
            // Flips the body by negating its x scale and mirrors the canvas scale along with it.
            // When the x positions are equal, neither branch runs and the facing is kept.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

        }else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();

        // Starts a new RandomizeDrop coroutine on every physics step; all of them write i, which
        // EnemyDefeat reads to decide the orb drop.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // Attack gates re-entry. A volley fires at t=0, a second projectile follows at 0.5 s, and
        // CanAttack clears Attack at 3.0 s, after which the next step with OnRange set starts
        // another volley.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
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
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Both waits count from the start of the volley: CanMove returns after 0.5 s and Attack clears
    /// after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {  
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    //DROP

    IEnumerator RandomizeDrop()
    {
        // A coroutine acts only if it starts while i is 0. Each nested test reads the value just
        // assigned with no yield in between, so such a coroutine runs all three waits and sets i
        // to 1 at 1 s, to 2 at 2 s and back to 0 at 4 s, while other running coroutines write the
        // same field.
        if (i == 0)
        {
            yield return new WaitForSeconds (1f);
            i = 1;

            if(i == 1)
            {
                yield return new WaitForSeconds (1f);
                i = 2;
            
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    

    //Logica de peleas
    private void OnTriggerEnter2D(Collider2D col) 
    {
        // Gatling hits are gated by the 0.3 s EnemyKnockBack flag and spark at the bullet's own
        // position. The other tags use the 0.1 s EnemyOnKnockBack flag and spark at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // DownHP must come before CheckHP, which reads the reduced actualHP. With MaxHP 36,
            // three Bullet hits take HP from 36 to 22, 8 and -6, and the third one schedules the
            // defeat.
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
    /// Takes 14 per Bullet or BulletGatlingun hit. The other Down methods take 12, 9, 17, 19, 22
    /// and 28 for Grenade, Splash and BulletB to BulletE, and each passes the unclamped ratio to
    /// RefreshHP.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 14;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 17;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - 19;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    private void EnemyMaxHP()
    {
        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 36;
        }

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 38;
        }

        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 42;
        }

        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 50;
        }

        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57;
        }

        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62;
        }
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        // At zero or below, EnemyDefeat is scheduled 0.1 s later instead of being called now. A
        // hit that leaves HP above zero plays soundDamage, and Play restarts the clip if it is
        // already playing.
        if(actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }else{
            audioSource.clip = soundDamage;

            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target; EnemyHPController moves the bar toward it each physics step.
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        // MoveTowards limits each change to Time.deltaTime * speed. Inside FixedUpdate, deltaTime
        // is the fixed step, so at 0.02 s the limit is 2, more than the whole 0 to 1 range, and
        // the bar reaches its target in one step.
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP into 0 to MaxHP, after the damage methods have already stored their
        // ratio.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so the rest of this method still runs and
    /// can read this object's spawn points.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if i is 2 at this moment; the recovery item needs DropRecovery to be
        // exactly 1.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each defeat pays a flat 15 experience and 12 score, whatever the level.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;

        PlayerScript.Score = PlayerScript.Score + 12;

        StageTimeScript.NoEnemiesOnField --;
    }

    IEnumerator OutOfKnockBack()
    {
        // One hit opens two windows: EnemyOnKnockBack lasts 0.1 s and blocks chasing and
        // non-gatling hits, while EnemyKnockBack lasts 0.3 s and blocks gatling hits. A later hit
        // starts another copy, and an earlier copy may clear the flags before the later copy's
        // windows end.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Two 0.1 s flash stages, then opaque white, which draws the sprite in its own colours.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    void OnDrawGizmos()
    {
        // Editor-only outlines of the vision, close, attack and pursuit radii; rangeShoot is not
        // drawn.
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
