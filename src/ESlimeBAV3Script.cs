/*
 * Drives a slime enemy that chases the player within rangePersecution and fires two projectiles
 * half a second apart when close. It loses a fixed amount of health for each projectile tag. Start
 * picks MaxHP from the player's level and fills the health bar. FixedUpdate then moves toward the
 * player each physics step, sets OnRange, faces the player, updates the bar and calls Attacking.
 * OnTriggerEnter2D routes each tag to a DownHP variant and then CheckHP, which schedules
 * EnemyDefeat at zero health to spawn drops and award experience and score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ESlimeBAV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer = null;
    public Animator animator;
    public Rigidbody2D rb2D = null;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop phase cycled by RandomizeDrop; an orb drops only if it is 2 when EnemyDefeat runs.
    /// </summary>
    int i = 0;

    //ENEMY INFO
    public float MaxHP = 7;
    /// <summary>
    /// Overwritten every FixedUpdate to 0 or 3, so an Inspector value lasts only until the first
    /// physics step.
    /// </summary>
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    /// <summary>
    /// Chase radius; the slime moves toward the player only inside this distance.
    /// </summary>
    public float rangePersecution = 5f;
    public float DropRecovery = 0f;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// Point one unit from the slime toward the player, recomputed each step and shown in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private Vector2 enemyPosition;

    /// <summary>
    /// Only faceLeft and enemyDefeated are static and shared by every slime in the scene; each
    /// slime has its own attack and knockback flags, so its attack or knockback gates only itself.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    //ENEMY PARTICLES & POINT OF IMPACT
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    //PARTS & OTHER
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    //ENEMY STATS SYSTEM
    float inicialSpeed = 2f;
    float speed = 100f;
    public float PLD = 0f;
    public float PLDamage = 0f;

    //HP BAR ENEMY
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole physics scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, so the slime starts at the MaxHP chosen for the
        // player's level.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = this.GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if no object tagged Player exists at Start.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These lines leave a full bar with target 1, since actualHP equals MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // Picks a point one unit toward the player along x, or along y when the x positions match;
        // when both positions are equal it keeps the slime's own position.
        if (player.position.x < this.transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if (player.position.x > this.transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if (player.position.y < this.transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if (player.position.y > this.transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if (player.position.x == this.transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == this.transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below reads this value, 0 during knockback and 3 otherwise; since the chase is
        // also skipped during knockback, it moves at 3 whenever it runs.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chases only inside rangePersecution, outside knockback, while no attack cycle is running
        // and while PlayerScript.ToEvent is 0. MoveTowards never overshoots; at speed 3 and a 0.02
        // s step it covers 0.06 units.
        if (playerPos <= rangePersecution)
        {
            if (!EnemyOnKnockBack)
            {
                if (!Attack)
                {
                    if(PlayerScript.ToEvent == 0f)
                    {
                        Vector2 target = new Vector2(player.position.x, player.position.y);
                        Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
                        rb2D.MovePosition(newPos);
                    }
                }
            }
        }

        // These writes come after the move, so they only set the value left in enemySpeed until
        // the next step resets it; the Attack pair runs last and wins, giving 0 while attacking
        // and 3 otherwise.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        if (Attack)
        {
            enemySpeed = 0f;
        }

        if (!Attack)
        {
            enemySpeed = 3f;
        }
       
        animator.SetBool("Move", true);

        //ENEMY MAX HP TEXT
        EnemyMaxHPtext.text = "" + MaxHP;

        //ENEMY HP CONTROL BAR
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // With rangeAttack 1.5 and rangeClose 2: at distance 1.2 OnRange becomes true if ToEvent
        // is 0, and at 1.8 it becomes false. At exactly 1.5 the last branch runs and sets it
        // false. Below 1.5 with ToEvent not 0, it keeps its previous value.
        if (playerPos < rangeAttack)
        {
            if(PlayerScript.ToEvent == 0f)
            {
                OnRange = true;
            }
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Mirrors the 0.35 scale on x to face the player; equal x leaves the facing unchanged.
        // faceLeft is static, so the last slime to update sets it for all.
        if(player.position.x < this.transform.position.x)
        {
            this.transform.localScale = new Vector3(.35f, .35f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if(player.position.x > this.transform.position.x)
        {
            this.transform.localScale = new Vector3(-.35f, .35f, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Called every step; Attacking itself checks OnRange, Attack and ToEvent before firing.
        Attacking();

        // A new coroutine starts each step, and only those beginning while i is 0 advance it, so
        // runs overlap and write i at staggered times.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        if(OnRange)
        {
            if (!Attack)
            {
                if (PlayerScript.ToEvent == 0f)
                {
                    // One attack cycle: a shot now and a second through SpawnProjectil 0.5 s
                    // later. CanAttack holds Attack true for 3 s, so the slime fires at most two
                    // shots per 3 s and does not chase in between.
                    Attack = true;
                    CanMove = false;
                    Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
                    Invoke("SpawnProjectil", 0.5f);
                    StartCoroutine(CanAttack());
                }
            }
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        // CanMove returns after 0.5 s, when the delayed second shot fires; Attack clears 2.5 s
        // after that.
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Each inner if follows its own assignment, so a run that starts with i at 0 sets i to 1,
        // 2 and back to 0 after 1, 2 and 4 seconds.
        if(i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;

            if(i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;

                if(i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    //DAMAGE TAKEN
    void OnTriggerEnter2D(Collider2D col)
    {
        //HIT BY BULLET
        if (col.tag == "BulletGatlingun")
        {
            // Gatling hits are gated by EnemyKnockBack, which stays set for 0.3 s, while every
            // other tag is gated by EnemyOnKnockBack, set for only 0.1 s; gatling particles spawn
            // at the bullet rather than at PointImpact.
            if (!EnemyKnockBack)
            {
                colPos = col.transform;

                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        // A collider has one tag, so at most one of these blocks runs per contact. Damage per tag:
        // BulletGatlingun and Bullet 19, BulletB and BulletC 22, BulletD 31, BulletE 33, Grenade
        // 25, Splash 20.
        if(col.tag == "Bullet")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                // Health must drop before CheckHP tests it.
                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if(col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPb();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if(col.tag == "BulletC")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPc();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if(col.tag == "BulletD")
        {
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPS();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    //ENEMY DAMAGE
    public void DownHP()
    {
        // Used for both the gatling and Bullet tags. At player level 10 (MaxHP 38) the second such
        // hit takes HP to 0 and is lethal, while at the default MaxHP of 7 any single hit is.
        actualHP -= 19f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 25f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 20f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= 22f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 22f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 31f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 33f;
        //=============
        RefreshHP(actualHP / MaxHP);
    }

    //ON CHECK HP
    public void CheckHP()
    {
        enemyDefeated = false;

        // Defeat is invoked 0.1 s later; the damage sound plays only when HP stays above 0.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController() 
    {
        // Moves the fill toward actualState by at most speed times the step time; at 100 this
        // covers the full 0 to 1 range in one call for any step of 0.01 s or more.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP to 0 through MaxHP on the step after damage; the bar target that the hit
        // set is not recomputed here.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    //ENEMY DEFEATED
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the drops and rewards below still run.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery drop needs DropRecovery to equal exactly 1.
        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Awards 28 experience and 22 score whatever the player level.
        PlayerScript.PlayerExp += 28;
        PlayerScript.Score += 22;
    }

    //ENEMY MAX HP BY PLAYER LEVEL
    void EnemyMaxHP()
    {
        // Only these exact levels change MaxHP; any other level, such as 7 or 30, keeps the
        // field's current value, which is 7 by default.
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 32;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 38;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 43;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 49;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 57;
        }
    }

    //OUT OF KNOCKBACK
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack lasts 0.1 s and stops chasing and all non-gatling hits; EnemyKnockBack
        // lasts 0.3 s and gates only gatling hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        //==============
        yield return new WaitForSeconds(0.1f);
        //==============
        EnemyOnKnockBack = false;
        //==============
        yield return new WaitForSeconds(0.2f);
        //==============
        EnemyKnockBack = false;
        //==============
    }

    //REFRESH COLOR ON HIT
    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: tinted for 0.1 s, partly transparent for 0.1 s, then opaque white.
        Color color = new Color(1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        //==============
        Color color2 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        //==============
        Color color3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = color3;
    }

    //GIZMOS
    private void OnDrawGizmos()
    {
        //VISION
        Gizmos.color = Color.green;
        // Editor-only green wire circles for the vision, close, attack and chase radii.
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangePersecution);
    }
}
