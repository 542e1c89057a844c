/*
 * Runs one ranged enemy. On spawn it adds itself to a shared enemy count and sets its HP from the
 * player's level. Each physics step it faces and animates toward the player, chases inside a
 * pursuit radius and fires projectiles inside attack range. Tagged trigger hits subtract fixed
 * damage, start short knockback and flash coroutines, and then either play a hurt sound or
 * schedule defeat. HP changes pass through RefreshHP as a target fraction that EnemyHPController
 * eases the bar toward. Defeat gives experience and score, may drop items and lowers the shared
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E023CV3Script : MonoBehaviour
{
    /// <summary>
    /// EnemyMaxHP only replaces this value for player levels below 5 or exactly 5, 10, 15, 20 or
    /// 25; a level such as 7 keeps the serialized value (7 by default).
    /// </summary>
    public float MaxHP = 7f;

    private Transform player;
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// EnemyHPController clamps this to the range 0 to MaxHP each step, after the damage methods
    /// may have pushed it below zero.
    /// </summary>
    public float actualHP;

    public float enemySpeed = 3f;
    public float enemyStandardSpeed;
    public float closeSpeed;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    [SerializeField]
    private Vector2 enemyPosition;

    /// <summary>
    /// RandomizeDrop cycles this counter through 0, 1 and 2; EnemyDefeat drops an orb only when it
    /// is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this is exactly 1; nothing in this class sets
    /// it.
    /// </summary>
    public float DropRecovery;
    
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// These statics are shared by every instance of this class, so one enemy's facing and defeat
    /// state is seen and overwritten by all the others; attack and knockback flags are per enemy.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    /// <summary>
    /// Attacking sets this when it fires, and CanAttack clears it 3 s later; while it is set,
    /// chasing and firing are blocked.
    /// </summary>
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a hit; it blocks chasing and most bullet tags.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a hit; only the gatling bullet tag checks it.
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
    private float inicialSpeed = 2f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Rate of bar change per second. At the default fixed step of 0.02 s this is 2 per step, so
    /// any fill change within 0 to 1 completes in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target bar fill, which RefreshHP writes and EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // EnemyDefeat decrements the same shared counter, so each spawned enemy is counted once
        // while it lives.
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField + 1;

        if (GameStatusScript.EnemySpeedPurchased == 1f)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1f;
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed - 0f;
        }

        // This sets a global Physics2D rule for layers 9 and 10, so it affects every object on
        // those layers, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // MaxHP must be scaled before it is copied into actualHP, so the enemy starts at full,
        // level-based HP.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // This needs an object tagged Player in the scene; FixedUpdate reads player every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;


        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Both the bar and the easing target end at actualHP / MaxHP = 1, so the bar starts full
        // with nothing left to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()

    {
        // Horizontal difference wins over vertical. With the player at (2, 5) and the enemy at (3,
        // 0), x is smaller, so the probe point becomes (2, 0) and MoveLeft is chosen below.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }


        // Exactly one direction flag is set. While PlayerScript.ToEvent is nonzero, none change,
        // so the last direction stays.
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


        #region Movement

        if (EnemyOnKnockBack == true)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        {
            playerPos = Vector2.Distance(player.position, rb2D.position);

            // The step uses enemySpeed as set at the end of the previous physics step, because the
            // speed checks below run after the move.
            if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
            {

                Vector2 enemyPos = new Vector2(player.position.x, player.position.y);
                Vector2 newPos = Vector2.MoveTowards(rb2D.position, enemyPos, enemySpeed * Time.deltaTime);

                rb2D.MovePosition(newPos);


            }
        }
        #endregion

        // The Attack checks run last, so they decide the result: inside rangeClose with Attack
        // false, enemySpeed still ends at 3.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;

        }
        else
        {
            enemySpeed = 3f;
        }
        if (Attack == true)
        {
            enemySpeed = 0f;
        }
        if (Attack == false)
        {
            enemySpeed = 3f;
        }

        #region MoveAnimations

        animator.SetBool("Move", true);
        #endregion

        EnemyMaxHPtext.text = MaxHP.ToString();




        EnemyHPController();

        // Keeps the HP canvas one unit above the CanvasPos anchor.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the defaults (attack 1.5, close 2), a player 1 unit away during an event fails the
        // first two tests and reaches the last branch, which clears OnRange.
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

        // The body and the HP canvas flip their x scale together. When x positions are equal,
        // neither branch runs and the previous facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }




        // Attacking is checked every step, and a new RandomizeDrop coroutine is also started every
        // step.
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);



    }



    #region rangeAttacking

    /// <summary>
    /// One projectile spawns at once and a second one 0.5 s later, through Invoke by method name,
    /// so renaming SpawnProjectil silently stops the second shot. Attack then stays set for 3 s,
    /// which limits firing to one pair per 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            GameObject Pro = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        GameObject Pro = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Movement is allowed again after 0.5 s, but Attack is only cleared after a further 2.5 s, 3 s
    /// in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts with i at 0 sets i to 1 after 1 s, to 2 after 2 s, and back to 0 after 4
    /// s. A run that starts while i is nonzero ends at once.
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
    #endregion

    /// <summary>
    /// Each tag picks its own damage method. Gatling hits are gated by the 0.3 s EnemyKnockBack
    /// flag and spawn particles at the bullet. The others are gated by the 0.1 s EnemyOnKnockBack
    /// flag and spawn them at PointImpact. Damage is applied before CheckHP, so the check sees the
    /// new HP.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {

            colPos = col.transform;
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

    #region EnemyHP
    /// <summary>
    /// Damage per tag: Bullet and gatling 14, Grenade 12, Splash 9, B 17, C 19, D 22, E 28. At 36
    /// max HP, three basic hits leave -6, and the third hit triggers defeat.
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

    /// <summary>
    /// Only exact level matches above 5 change MaxHP, so levels 6 to 9 keep whatever value was
    /// already set.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 36f;

        }
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 38f;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 42f;

        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 50f;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57f;

        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62f;
        }
    }

    /// <summary>
    /// The first hit at or below 0 HP schedules the defeat call 0.1 s later; this enemy's own
    /// knockback flags keep further hits in that window out, so they schedule nothing more.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat is called by name after 0.1 s.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }


    /// <summary>
    /// This only stores the target; EnemyHPController moves the visible bar toward it each step.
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
    #endregion
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the lines after it still run and can read
    /// this object's transforms. Each defeat gives 15 experience and 12 score.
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
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 12;
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField - 1;


    }

    /// <summary>
    /// Both knockback flags rise together. The short one clears after 0.1 s and the long one 0.2 s
    /// after that, so the gatling gate stays closed for 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;

    }
    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellow tint, then a partly transparent white, then full opacity, 0.2 s in
        // total.
        spriteRenderer.color = new Color(1f, 1f, .6666667f, 1f); ;
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, .7058824f);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// Draws the vision, close, attack and pursuit radii in the editor around the enemy.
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
