/*
 * Drives a chasing, shooting enemy and its floating health bar. Each physics step measures the
 * distance to the Player-tagged object. Inside rangePersecution the enemy moves toward the player,
 * unless it is in knockback or PlayerScript.ToEvent is non-zero. Inside rangeAttack it fires a
 * projectile on a 2 s cooldown. It also flips itself and its HP canvas to face the player. Trigger
 * hits from tagged projectiles subtract HP, start a short knockback and colour flash, and may
 * queue EnemyDefeat. MaxHP and the base hit damage both come from the player level in Start, so
 * EnemyMaxHP must run before actualHP is filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012OV3Script : MonoBehaviour
{
    public float enemySpeed = 3.0f;
    /// <summary>
    /// Start adjusts this. It is decremented when GameStatusScript.EnemySpeedPurchased is 1 and set
    /// to 2 otherwise, so the default 3 ends as 2 either way.
    /// </summary>
    public float enemyStandardSpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2.0f;
    public float rangePersecution = 6.5f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    private float inicialSpeed = 2.0F;

    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    public float closeSpeed;


    /// <summary>
    /// Drop phase shared with RandomizeDrop and EnemyDefeat. A pass goes 0, 1, 2 and back to 0. An
    /// orb is spawned only if the enemy dies while this is 2.
    /// </summary>
    private int i=0;
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Rate for easing the bar's fillAmount, which runs from 0 to 1. Inside FixedUpdate
    /// Time.deltaTime is the fixed step, so with a 0.02 s step one call may move the fill by 2.
    /// That is more than the whole range, so the bar reaches its target in one call.
    /// </summary>
    private float speed = 100f;
    public float playerPos;

    /// <summary>
    /// Static, so all instances of this class share one value, and the one whose FixedUpdate ran
    /// last sets it.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// Per-enemy cooldown flag, so an attack blocks only this instance of this class
    /// until CanAttack clears it.
    /// </summary>
    public bool Attack=false;

    public float actualHP;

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

    /// <summary>
    /// Static and shared by every instance. Start and CheckHP only ever set it to false.
    /// </summary>
    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    /// <summary>
    /// Per enemy; set for 0.3 s after a hit and checked only by the BulletGatlingun branch, so that
    /// weapon lands at most one hit per window on each instance.
    /// </summary>
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Base damage per Bullet or Gatling hit, set by EnemyMaxHP as 3 × level + 0.5. Level 4 gives
    /// 12.5.
    /// </summary>
    public float PLDamage;
    /// <summary>
    /// The initializer is replaced in Start by EnemyMaxHP before actualHP is filled.
    /// </summary>
    public float MaxHP=40f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio, from 0 to 1, written by RefreshHP. EnemyHPController eases the bar toward
    /// it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1f)
        {
            enemyStandardSpeed--;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        //ignorar colisiones entre Layer 9 y Layer 10
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // IgnoreLayerCollision is a global Physics2D setting, not per object. actualHP is filled
        // only now because MaxHP has just been computed from the player level.
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Precondition: a Player-tagged object must exist when Start runs. FindGameObjectWithTag
        // returns null otherwise, and .transform would then throw.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //barra
        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount= 1;
        // Full health gives a ratio of 1, and RefreshHP stores the same value, so the bar starts
        // full with nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);



        
    }


    private void FixedUpdate()
    {

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback is the 0.1 s window opened by OutOfKnockBack after a hit.
        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //Persecucion
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            // Chase happens only within rangePersecution, outside knockback and while ToEvent is
            // 0. MovePosition steps toward the player by at most enemySpeed × step time.
            Vector2 PlayerPos = new Vector2(player.position.x, player.position.y);
            Vector2 Movimiento = Vector2.MoveTowards(rb2D.position, PlayerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(Movimiento);
            animator.SetBool("Move", true);
        }

        //Apagar "animacion de persecucion"
        if (playerPos > rangePersecution) {
            animator.SetBool("Move", false);
        }

        //Parar cuando se acerca al Player
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move",false);
        }
        else {enemySpeed = 3;}

        //Estar en rango de ataque y Atacar
        if (playerPos <= rangeAttack && Attack==false && PlayerScript.ToEvent == 0)
        {
            // The Attack flag makes this fire at most once per 2 s cooldown, whatever the distance
            // does.
            Attacking();
        }

     
        

        //sentido de rotacion
        if (player.position.x < transform.position.x)
        {
            // Scale x of 1 faces left and -1 faces right. The canvas x sign flips with it. When
            // both x values are equal, neither branch runs and the last facing is kept.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2F, 0.2F, 1f);

        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2F, 0.2F, 1f);

        }

      
        //codigo drop
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
            



    }
       

    
    /// <summary>
    /// Sets the cooldown flag first, then plays the attack trigger and spawns one projectile at
    /// ProjectilSpawn. CanAttack clears the flag later.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    /// <summary>
    /// Releases the cooldown after 2 s, which lets FixedUpdate call Attacking again.
    /// </summary>
    IEnumerator CanAttack()
    {
        
        yield return new WaitForSeconds(2.0f);
        Attack = false;
    }

    
    private void CheckMoving()
    {
        if (i != 0 && i != 1)
        {
        }
    }

    /// <summary>
    /// Started every physics step, but it does anything only while i is 0. Calls made while i is 1
    /// or 2 end at once. One pass takes 4 s: i is 0 until the first wait ends, 1 for the next
    /// second, then 2 for two seconds.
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
    /// Each tag has its own damage method. Every weapon branch then runs CheckHP, knockback and a
    /// colour flash, in that order.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //BULLET GATLINGUN
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hit particles spawn at the bullet's own transform. This branch is gated by
            // the 0.3 s EnemyKnockBack window rather than the 0.1 s one.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //BULLET A
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            // The other weapons spawn particles at the fixed PointImpact, and a new hit is
            // accepted only once the 0.1 s EnemyOnKnockBack window has closed.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        

        //Bullet B
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet C
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet D
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Bullet E
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Grenade
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        //Splash
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        
        

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }
    /// <summary>
    /// Example at player level 4: MaxHP is 38 and a hit does 12.5. Three hits leave 0.5, and a
    /// fourth takes HP below zero. At any level, three base hits total 9L + 1.5 against 9L + 2 HP,
    /// so four are always needed.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

        
    }

    /// <summary>
    /// Grenade and Splash hits do flat damage, 20 and 12, whatever the player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 12f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Bullets B to E add 1, 2, 3 and 5 to the level-scaled base damage.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 1f);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 2f);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3f);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// At zero or below, defeat is delayed 0.1 s by Invoke rather than run at once. Otherwise the
    /// damage clip plays.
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
    /// Only stores the target ratio. The visible bar moves later, in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
        
    }

    /// <summary>
    /// Runs every physics step. It first eases the bar, then clamps actualHP into [0, MaxHP].
    /// CheckHP has already tested the unclamped value.
    /// </summary>
    private void EnemyHPController()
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
    /// Awards drops, experience and score to the player.
    /// </summary>
    public void EnemyDefeat()
    {
        // Unity destroys the object at the end of the frame, so the spawns and rewards below still
        // run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // An orb drops only when the RandomizeDrop phase is 2 at the moment of death.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // At level 25 or more a defeat gives 20 experience and 23 score. Below 25 it gives 16 and
        // 19.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20f;
            PlayerScript.Score += 23;
        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 16f;
            PlayerScript.Score += 19;
        }
        
        
    }

    /// <summary>
    /// Every level branch applies the same formula, so MaxHP = (3L + 1) × 3 − 1 = 9L + 2. Level 4
    /// gives 38 and level 25 gives 227.
    /// </summary>
    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 3) + 1f -0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }

    }


    /// <summary>
    /// The chase gate, EnemyOnKnockBack, lasts 0.1 s. The Gatling gate, EnemyKnockBack, stays on
    /// for 0.3 s in total.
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
    /// Flash sequence: yellow tint for 0.1 s, then white at alpha 180 for 0.1 s, then fully opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color32 HitC = new Color32(255, 255, 170, 255);
        spriteRenderer.color = HitC;
        yield return new WaitForSeconds(0.1f);
        Color32 InvulC = new Color32(255, 255, 255, 180);

        spriteRenderer.color = InvulC;
        yield return new WaitForSeconds(0.1f);

        Color32 NormC = new Color32(255, 255, 255, 255);

        spriteRenderer.color = NormC;
    
    }

    /// <summary>
    /// Draws the four range circles around the enemy in the editor.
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
