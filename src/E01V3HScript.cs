/*
 * Drives one chasing enemy in a 2D scene. Start sizes its HP from the player's level and finds the
 * object tagged Player. Then each physics step FixedUpdate moves the enemy toward that object
 * inside rangePersecution, turns it to face them, updates OnRange and eases the HP bar toward
 * actualState. A trigger hit picks a damage method by the collider's tag, then runs CheckHP, a
 * knockback timer and a colour flash, in that order. When HP reaches zero, EnemyDefeat runs 0.1 s
 * later: it destroys the enemy, spawns particles and optional drops, and adds experience and score
 * to static PlayerScript fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E01V3HScript : MonoBehaviour
{
    public float enemySpeed = 2.5f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Easing rate for the HP bar; at 100 per second and the default 0.02 s physics step the bar
    /// may move 2 per step, more than its whole 0..1 range, so each change lands in a single step.
    /// </summary>
    float speed = 100.0f;

    private Transform player;                                       
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Drop phase read by EnemyDefeat, which spawns the orb only when it is 2; RandomizeDrop is the
    /// only code that changes it.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance; the other flags are per
    /// instance, so a hit on one enemy freezes only its own movement for the knockback window.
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
    /// Base damage of one player hit, set by EnemyMaxHP from the player level (10.5 at level 5);
    /// the tag-specific damage methods add flat bonuses to it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr, written by RefreshHP and approached each step by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it below; EnemyMaxHP changes it only at levels
        // 5, 10, 15, 20 and 25, and at any other level the Inspector value stays.
        EnemyMaxHP();
        // Turns off collisions between physics layers 9 and 10 for the whole project, not just for
        // this object, and the setting remains after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Replaces any Inspector reference with the Rigidbody2D on this object, whose position
        // FixedUpdate uses for distance and movement.
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        //Enemy Booleans
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        //Chase Enemy
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Leaves the bar at actualHP / MaxHP, which is 1 because actualHP was just set to MaxHP; a
        // MaxHP of 0 would make this 0/0, which is NaN.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

        // This distance drives every range check below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Step size is zero during the 0.1 s EnemyOnKnockBack window and 2.5 otherwise, whatever
        // value the end of the previous step left.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        // The chase needs the player within rangePersecution, no knockback, no active attack and
        // PlayerScript.ToEvent at 0; at 2.5 units/s and a 0.02 s step it moves 0.05 units per
        // step, and MoveTowards never carries it past the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        //Attack Enemy-----------------------
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With ToEvent not 0, OnRange is cleared below rangeClose or above rangeAttack but
            // keeps its last value in between; at exactly rangeAttack no branch runs, so it also
            // keeps its value.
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

        //Face Enemy-----------------------
        if (player.position.x < transform.position.x)
        {
            // Positive x scale when the player is to the left, negative when to the right; if both
            // x values are equal neither branch runs and the facing stays as it was.
            transform.localScale = new Vector3(1f, 1f, 1f);
            // faceLeft is static, so whichever enemy of this class runs last in a step sets the
            // shared value.
            faceLeft = true;
            // The HP canvas takes an x scale of 0.2 with the same sign as the body's.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile at once and a second 0.5 s later; Attack stays true for 3 s, which
    /// blocks both the chase in FixedUpdate and new calls here, while CanMove comes back after 0.5
    /// s.
    /// </summary>
    void Attacking()
    {
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Called by name string, so renaming SpawnProjectil stops the second shot without any
            // compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// One run starts only when the phase is 0; it waits 1 s and sets 1, waits 1 s and sets 2, then
    /// waits 2 s and sets 0 again.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {//Nothing
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {//Coin
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2)
                {//Orbe
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // This tag is gated by EnemyKnockBack, which lasts 0.3 s after a hit, and its particles
        // appear at the bullet's own transform; every other tag is gated by EnemyOnKnockBack (0.1
        // s) and uses the fixed PointImpact point.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)//Arma 2
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Each tag runs the same sequence: damage, CheckHP, knockback timer, colour flash; CheckHP
        // has to follow the damage call because it reads the updated actualHP.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)//Arm 1
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)//Arma 6
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)//Arma 7
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)//Arma 8
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)//Arma 9
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)//Arma 4
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)//Arma 5
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
                                          
        if (col.tag == "Player" && PlayerScript.OnHG != 0)             
        {
        }
    }

    /// <summary>
    /// At player level 5 this removes 10.5 of the 27 HP EnemyMaxHP gives; actualHP may go negative
    /// here and is clamped to 0 later by EnemyHPController.
    /// </summary>
    public void DownHP()                                                        
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()                                                       
    {
        // A flat 28 at any level, so at level 5 (MaxHP 27) one grenade leaves -1 and triggers
        // defeat.
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()                                                       
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()                                                       
    {
        // At level 5 this removes 19.5; DownHPc removes the same, DownHPd 17.5 and DownHPe 15.5.
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()                                                        
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()                                                       
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()                                                       
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The first hit that takes HP to 0 or below schedules EnemyDefeat after 0.1 s; this enemy's
    /// own knockback flags keep later hits out until then, so it is not scheduled again.
    /// </summary>
    public void CheckHP()                                                       
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The killing hit plays no damage sound; EnemyDefeat is called by name, so it must
            // keep that name.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only stores the target fraction; the bar itself moves in EnemyHPController during
    /// FixedUpdate.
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
        // Clamps actualHP to 0..MaxHP once per physics step, after the damage methods have already
        // computed their fraction from the unclamped value.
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
        // Destroy takes effect at the end of the frame, so the spawns and score changes after it
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb depends on the RandomizeDrop phase at this moment, and the recovery item only on
        // DropRecovery being exactly 1.
        if (i == 2)
        {//Instantiate Exp
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Every defeat adds 15 experience and 10 score to the static player fields.
        PlayerScript.PlayerExp += 15;            
        PlayerScript.Score += 10;
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Level 5 gives 5*2+1-0.5 = 10.5 damage and MaxHP (10.5+0.5)*2+5 = 27; level 10 gives 20.5
        // and 47.
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack stays true for 0.1 s and EnemyKnockBack for 0.3 s; each hit starts its own
    /// run, so an earlier run can clear the flags before a later run's time is up.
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
    IEnumerator ChangeColorEnemy()
    {
        // Shows a yellow tint for 0.1 s, then partly transparent white for 0.1 s, then opaque
        // white, replacing whatever colour the sprite had.
        Color c0Damage = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = c0Damage;
        yield return new WaitForSeconds(0.1f);
        Color c1Damage = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = c1Damage;
        yield return new WaitForSeconds(0.1f);
        Color c2Damage = new Color(1f, 1f, 1f, 1);
        spriteRenderer.color = c2Damage;
    }
    void OnDrawGizmos()
    {
        // Editor-only wire circles that show the vision, close, attack and chase radii around the
        // enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
