/*
 * Drives one ranged enemy on each physics step. It measures the distance to the object tagged
 * Player, walks toward it inside the chase range and turns to face it. In attack range it fires
 * two projectiles, then waits out a cooldown. Trigger hits from tagged projectiles subtract HP
 * through the DownHP variants, start a short knockback window and a tint flash, and then either
 * play a hurt sound or schedule EnemyDefeat. Start derives MaxHP and the base hit damage from the
 * static player level, and the HP bar eases toward the ratio stored by RefreshHP. Defeat spawns
 * effects, may drop an orb or a recovery item, and adds experience and points to static
 * PlayerScript fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A4V2Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    /// <summary>
    /// Default value; EnemyMaxHP replaces it only when the player level is 5, 10, 15, 20 or 25.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;

    /// <summary>
    /// Counter that RandomizeDrop steps through 0, 1, 2 and back to 0; EnemyDefeat drops an orb
    /// only if it reads 2 at that moment.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery prefab only when this is exactly 1; nothing in this class
    /// changes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;


    public float enemySpeed = 3.5f;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5;
    public float playerPos;

    /// <summary>
    /// faceLeft is static, so every instance of this enemy reads and writes the same value; each
    /// enemy keeps its own range and attack flags.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    float inicialSpeed = 2;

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
    /// Static like faceLeft, so CheckHP in any instance resets it for all instances.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// After a hit, EnemyOnKnockBack stays set for 0.1 s and EnemyKnockBack for 0.3 s (see
    /// OutOfKnockBack). Gatling hits test the longer flag and every other hit tests the shorter
    /// one.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;

    public AudioClip soundDamage;

    Transform colPos;

    /// <summary>
    /// Rate for the HP bar's MoveTowards, multiplied by the frame time. At a step of 0.01 s or more
    /// the product is at least 1, so the bar crosses the whole 0 to 1 range in one call.
    /// </summary>
    float speed = 100;

    //damage
    public float PLD;
    /// <summary>
    /// Base damage one basic hit takes off this enemy, set from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    //Enemy HP bar
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio for EnemyHPBarr, written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;
    void Start()
    {
        // This Physics2D setting is global: it turns off collisions between layers 9 and 10 for
        // every object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, since it can change MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x,transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Needs an object tagged Player in the scene at Start; without one the .transform access
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Only this last assignment stays. Since actualHP was just set equal to MaxHP, it gives 1,
        // a full bar.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        
        EnemyMaxHPtext.text = $"{MaxHP}";

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        
        // Straight-line distance that every range test below compares against.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase step below reads the speed set here: 0 during the 0.1 s knockback, otherwise
        // 3.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        // Chasing also stops while Attack is set, so after firing the enemy holds still until
        // CanAttack clears the flag 3 s later.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            // MoveTowards never overshoots, so the enemy can stop exactly on the player's
            // position. At speed 3 and a 0.02 s step it moves 0.06 units per step.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The chase reads enemySpeed again only after the top of the next step has replaced these
        // values.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Example with rangeAttack 2.5 and rangeClose 1: at 2.0 with ToEvent 0, OnRange becomes
        // true; at 3.0 it becomes false. With ToEvent nonzero, 0.5 gives false and 1.5 keeps the
        // previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Flips the body through the sign of its x scale and gives the HP canvas the same sign.
        // When both x positions are equal, neither branch runs and the last facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f,0.2f, 1f);
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        
        // Started on every physics step. A call that finds i nonzero ends at once, so only calls
        // begun while i is 0 advance the cycle, and several of them can run at the same time.
        StartCoroutine(RandomizeDrop());
        var val = Random.Range(0, RandomDrop.Length);
    }
    
    /// <summary>
    /// Fires one projectile now and another 0.5 s later through Invoke. CanMove is off for 0.5 s,
    /// and Attack stays set for 3 s, which blocks new attacks and chasing.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;

            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            Invoke("SpawnProjectil",0.5f);
            StartCoroutine(CanAttack());
        }
    }
    /// <summary>
    /// Called by name through Invoke, so renaming it stops the second shot.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, and Attack clears 2.5 s after that.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more, so i is
    /// 2 for the last 2 s of each 4 s run.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Each branch tests the collider's single tag, so at most one runs per contact. A hit spawns
    /// particles, subtracts HP, checks for defeat, then starts knockback and the flash. Hits that
    /// arrive while the relevant knockback flag is set are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            // Gatling hits place the particles at the bullet rather than at PointImpact.
            colPos = col.transform;
            // Tests the 0.3 s flag, so gatling hits count at most about once every 0.3 s.
            if(EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
            
        }

        if (col.tag == "Bullet")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "BulletB")
        {
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "BulletC")
        {
            
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());

            }

        }

        if (col.tag == "BulletD")
        {
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }

        }
    }
    /// <summary>
    /// A basic hit subtracts PLDamage, for example 10.5 at player level 5. The variants below
    /// subtract fixed amounts (25 or 22) or PLDamage plus 12, 9, 7 or 5, so at level 5 a BulletB
    /// hit takes 22.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25f;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22f;

        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 12;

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
    /// At 0 HP or less, EnemyDefeat runs 0.1 s later through Invoke by name; otherwise the hurt
    /// sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat",0.1f);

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
    /// The bar target was computed before HP is clamped here, so it can be negative. Image keeps
    /// fillAmount within 0 to 1, so the bar simply empties.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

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
    /// Destroy takes effect at the end of the frame, so the spawns and player rewards below still
    /// run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;

    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5. Level 5 gives 10.5 and MaxHP 11 × 3 + 12 = 45; level 10 gives
    /// 20.5 and MaxHP 21 × 3 + 10 = 73. Every other level keeps the default MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f ;
        
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 12 ;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 10 ;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 9 ;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 7 ;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 6 ;
        }
    }
    /// <summary>
    /// Both flags rise together: the shorter one gates chasing and most hits, and the longer one
    /// gates gatling hits.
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
    /// Tints the sprite, then makes it partly transparent, then restores opaque white, 0.1 s apart.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Y;
        Y = new Color(1, 1, 0.6666667f, 1f);
        spriteRenderer.color = Y; 

        yield return new WaitForSeconds(0.1f);

        Color B;
        B = new Color(1, 1, 1f, 0.7058824f);
        spriteRenderer.color = B; 

        yield return new WaitForSeconds(0.1f);

        Color O;
        O = new Color(1, 1, 1f, 1f);
        spriteRenderer.color = O; 

    }


    /// <summary>
    /// Editor circles for the vision, close and attack ranges; the chase range is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
