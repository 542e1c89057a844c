/*
 * Runs a ranged enemy with the same chase, facing, two-shot attack and hit handling as the other
 * enemy script, but with its own speeds, damage bonuses and rewards. Start reads a purchase flag
 * that can slow the chase, then derives base damage and max HP from the player level. Every
 * physics step updates the health bar, moves toward the player within rangePersecution, sets
 * OnRange and facing, and may start an attack. Tagged trigger hits lower HP, open knockback
 * windows and flash the sprite. At zero HP the enemy is destroyed, may drop an orb or a recovery
 * pickup, and adds to PlayerScript.LevelExp and LevelPoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class E02A10Script : MonoBehaviour
{
    /// <summary>
    /// The default 7 is always replaced in Start, because the level ranges in EnemyMaxHP cover
    /// every level.
    /// </summary>
    public float MaxHP = 7; 

    /// <summary>
    /// Chase speed outside knockback; Start lowers it by 1 (2.5 to 1.5) when
    /// GameStatusScript.EnemySpeedPurchased is 1.
    /// </summary>
    public float enemyStandardSpeed = 2.5f;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 3;
    public float rangePersecution = 6.5f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    /// <summary>
    /// Drop phase cycled 0, 1, 2, 0 by RandomizeDrop; an orb drops only when it is 2 at defeat.
    /// </summary>
    private int i = 0;
    private float inicialSpeed = 2f;

    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// enemySpeed is rewritten every step from closeSpeed or enemyStandardSpeed. closeSpeed is only
    /// read in this class, so its value is the serialized one (0 unless set).
    /// </summary>
    public float enemySpeed;
    public float closeSpeed;

    public float playerPos;

    /// <summary>
    /// Bar fill rate per second; at a 0.02 s step a move can cover 2, more than the whole 0..1
    /// range.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so shared by every E02A10Script instance; knockback
    /// and attack state belong to each enemy.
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

    //audio
    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    
    void Start()
    {
        // Applied before any code reads enemyStandardSpeed. Start runs once per enemy, so each
        // instance is slowed only once.
        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        // Turns off collisions between layers 9 and 10 globally, not only for this object.
        Physics2D.IgnoreLayerCollision(9, 10);
        PLD = PlayerScript.PlayerLevel;
        // Must come before actualHP = MaxHP so health starts at the level-based maximum.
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

        // The bar is forced to full and then to the ratio, and RefreshHP stores that same ratio,
        // so the first FixedUpdate finds them equal.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }
    
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y +1f); 
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            // While knocked back the speed becomes closeSpeed, though the chase below is skipped
            // anyway while EnemyOnKnockBack is true.
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }


        //enemy persecution
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false &&  PlayerScript.ToEvent == 0)
        {

            // The chase needs the player within rangePersecution, no knockback, no running attack
            // and ToEvent at 0. At 2.5 units/s and a 0.02 s step the enemy moves 0.05 units, or
            // 0.03 after the purchase slowdown; MoveTowards never overshoots.
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            
            rb2D.MovePosition(newPos);

        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        //Attack Controller
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Outside rangeAttack OnRange turns false. At exactly rangeAttack, or inside it while
            // ToEvent is nonzero, the flag keeps its last value unless the player is within
            // rangeClose.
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

        //EnemyFacing
        if (player.position.x <= transform.position.x)
        {
            // The test uses <=, so a player at the same x counts as left. faceLeft is static and
            // shared, so the last enemy to run sets it.
            transform.localScale = new Vector3(1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        // Started every physics step; only coroutines that begin while i is 0 do anything.
        StartCoroutine(RandomizeDrop());

        
    }
    /// <summary>
    /// Fires one projectile now and one after 0.5 s, and blocks new attacks until CanAttack clears
    /// Attack.
    /// </summary>
    private void Attacking()
    {
        //shoot action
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
    /// CanMove returns after 0.5 s and Attack clears after 3 s in total, which limits this enemy to
    /// one shot pair per 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
      
      yield return new WaitForSeconds(0.5f);
      CanMove = true;
      yield return new WaitForSeconds(2.5f);
      Attack = false;  
        
    }

    //Recovery Drop
    IEnumerator RandomizeDrop()
    { 
            // Each run that starts at phase 0 sets i to 1 after 1 s, to 2 after 2 s and back to 0
            // after 4 s; overlapping runs each apply their own timings.
            if (i == 0)
            {
                yield return new WaitForSeconds(1f);
                i = 1;
                if (i == 1)
                {
                yield return new WaitForSeconds(1f);
                i = 2;
                } 
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }       
            }     
    }

    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact. Gatling hits wait out the
    /// 0.3 s EnemyKnockBack window and spawn particles at the bullet; the others wait only 0.1 s
    /// and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D (Collider2D col)
    {
        //Knockback animation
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

    public void DownHP()
    {
        // Base damage, e.g. 20.5 at player level 10. The stored ratio is not clamped, but
        // Image.fillAmount keeps the bar within 0..1.
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and Splash hits remove a flat amount (25 and 15) regardless of level.
        actualHP -= 25;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP/MaxHP);
    }
 
    public void DownHPb()
    {
        // Lettered shots add a bonus to PLDamage: b adds 2, c adds 3, d adds 5, e adds 6. At level
        // 10 a BulletE hit removes 26.5.
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP/MaxHP);
    }


    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP/MaxHP);
    }

    //sets enemy HP acording to level
    void EnemyMaxHP()
    {
        // Base damage is level * 2 + 0.5. Below level 20 MaxHP is (PLDamage + 0.5) * 3 + 1, so
        // level 10 gives 21 * 3 + 1 = 64. From 20 to 24 the multiplier is 2 (level 20 gives 83),
        // and from 25 it is 1 (level 25 gives 52).
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage  + 0.5f) * 3 + 1  ;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage  + 0.5f) * 3 +1  ;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage  + 0.5f) * 3 +1  ;
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage  + 0.5f) * 3 +1  ;
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +1  ;
        }
        if(PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage  + 0.5f) * 1 + 1 ;
        }
    }

    /// <summary>
    /// Clears the shared enemyDefeated flag. At 0 HP or less EnemyDefeat runs 0.1 s later through
    /// Invoke; otherwise the damage clip plays.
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
            //sound     
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves the bar toward its target each step, then keeps actualHP within 0..MaxHP.
    /// </summary>
    void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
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
    /// Destroy is deferred to the end of the frame, so the effects, drops and rewards below still
    /// execute.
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

        // Each kill adds 15 to the static LevelExp and 12 to LevelPoints.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
        
    }

    /// <summary>
    /// The first flag clears after 0.1 s and re-enables chasing and non-gatling hits; the second
    /// clears 0.2 s later and re-enables gatling hits.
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
    /// Flash sequence: a tint with a lowered blue channel, then translucent white, then opaque
    /// white, 0.1 s per step.
    /// </summary>
    IEnumerator ChangeColorEnemy() 
    {
        Color DamageEnemyColor = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = DamageEnemyColor;

        yield return new WaitForSeconds(0.1f);
        Color ActualEnemyColor = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = ActualEnemyColor;

        yield return new WaitForSeconds(0.1f);
        Color LastEnemyColor = new Color(1, 1, 1, 1);
        spriteRenderer.color = LastEnemyColor;
    }

    /// <summary>
    /// Scene-view aid only: green circles show the vision, close, attack and chase radii.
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
