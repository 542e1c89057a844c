/*
 * An enemy that chases the player, fires projectiles in pairs when close, loses health to tagged
 * trigger hits, and on death spawns particles and drops and rewards the player. Start scales MaxHP
 * and a damage value from PlayerScript.PlayerLevel. FixedUpdate then, each physics step, measures
 * the distance to the player, moves toward them, sets OnRange, faces them and calls Attacking. A
 * hit runs OnTriggerEnter2D, then a DownHP variant, then RefreshHP, which sets the target fill;
 * EnemyHPController eases the bar toward it each step, and CheckHP schedules EnemyDefeat once HP
 * reaches zero. Coroutines clear the attack and knockback flags after fixed delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A10V2Script : MonoBehaviour
{

    /// <summary>
    /// Found by the "Player" tag in Start and read every FixedUpdate, so that object must exist
    /// when this enemy starts.
    /// </summary>
    private Transform player;

    /// <summary>
    /// Default health, kept only when PlayerScript.PlayerLevel is not 5, 10, 15, 20 or 25;
    /// EnemyMaxHP overwrites it at those levels.
    /// </summary>
    public float MaxHP = 7f;
    /// <summary>
    /// Overwritten every step. The chase uses the value set by the knockback check (0 or 3), which
    /// runs before the move.
    /// </summary>
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack= 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
     
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    /// <summary>
    /// Step of the drop cycle in RandomizeDrop (0, 1, 2, back to 0); EnemyDefeat drops an orb only
    /// when it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// A recovery item is spawned on defeat only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Fill change per second for the HP bar. With a 0.02 s physics step, 100 * 0.02 = 2 per step,
    /// more than the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f; 
    public float playerPos;

    /// <summary>
    /// faceLeft is static and shared by every instance; OnRange, Attack and the knockback flags
    /// belong to each enemy, so one enemy's knockback or attack state does not affect the others.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;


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
    
      
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit. It stops the chase and blocks every hit tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only the BulletGatlingun branch checks it.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;
    public float PLD;
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction (0 to 1) set by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // This is a global physics setting, so it affects every object on layers 9 and 10, not
        // just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set so that the enemy starts at the level-scaled full
        // health.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // The bar starts at actualHP / MaxHP = 1, and RefreshHP sets the same target, so
        // EnemyHPController has nothing to animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }
      

        //Perseguição
        
        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false) && (Attack == false) && (PlayerScript.ToEvent == 0 ))
        {
            // Reached only within rangePersecution, outside knockback, outside the attack
            // cooldown, and with PlayerScript.ToEvent at 0. MoveTowards caps each step at
            // enemySpeed * deltaTime, for example 3 * 0.02 = 0.06 units, and never overshoots the
            // player.
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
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

        // Within 2.5 units with ToEvent at 0, OnRange becomes true; beyond 2.5 it becomes false.
        // If ToEvent is not 0 at 1.8 units, neither of the first two branches matches and 1.8 is
        // not below rangeClose, so OnRange keeps its last value.
        if ((playerPos < rangeAttack) && (PlayerScript.ToEvent == 0))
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

        // The unflipped sprite faces left, so scale x is 1 when the player is to the left. When
        // the x positions are equal, no branch runs and the facing stays as it was.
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




        // Called every step; Attacking checks its own conditions.
        Attacking();


        // A new coroutine starts every step. Any started while i is 0 runs the full cycle; the
        // others end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length); 
    }

   
    void Attacking()
    {
        
        // Setting Attack first stops re-entry until CanAttack clears it. One projectile spawns now
        // and a second 0.5 s later; that second call is made by method name, so renaming
        // SpawnProjectil breaks it without a compile error.
        if ((OnRange == true) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Reads ProjectilSpawn when it runs, so the second shot uses the spawn point's position and
    /// rotation at that moment.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// Movement is allowed again after 0.5 s and Attack clears after 3 s in total, so a new volley
    /// can start at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    

    /// <summary>
    /// Moves i through 0, then 1 after 1 s, then 2 after another 1 s, then back to 0 after 2 s. i
    /// is 2 for about half of each 4 s cycle, so the orb drop depends on when the enemy dies.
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

    //Meios de dano
    void OnTriggerEnter2D(Collider2D col)
    {
      
        // Gatling hits are gated by the longer 0.3 s window and spawn particles at the bullet
        // itself. The other tags are gated by the 0.1 s window and spawn particles at PointImpact.
        // StartCoroutine runs OutOfKnockBack up to its first wait at once, so the flags are set
        // before the next trigger.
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

        // Bullets B to E deal PLDamage plus 12, 9, 7 and 5; Grenade and Splash deal a flat 25 and
        // 22.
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


      
       
        //Condição de dano 
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
        }
    }


    public void DownHP()
    {
        // HP can drop below zero here. The clamp in EnemyHPController applies on the next
        // FixedUpdate, after RefreshHP has already taken the negative ratio.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 25f;
        RefreshHP(actualHP / MaxHP);
    }
    
    public void DownHPS()
    {
        actualHP = actualHP - 22f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero HP or less, EnemyDefeat is called 0.1 s later by name; otherwise the damage clip
    /// plays, restarting if it is already playing.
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


    public void RefreshHP(float healthPercentage) //pode conferir  o verdadeiro (0 - 1.0)
    {
        actualState = (healthPercentage);
    }

    /// <summary>
    /// Also keeps actualHP within 0 to MaxHP each step.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards after it still run.
    /// Each defeat adds 25 to PlayerScript.LevelExp and 30 to PlayerScript.LevelPoints.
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

        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;

    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // At level 5: PLDamage = 5 * 2 + 1 - 0.5 = 10.5 and MaxHP = 11 * 3 + 12 = 45, so five
        // Bullet hits are needed (four deal 42). At level 25: PLDamage = 50.5 and MaxHP = 51 * 3 +
        // 6 = 159.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 6;
        }
    }

    /// <summary>
    /// Two windows: movement resumes after 0.1 s, and gatling hits are accepted again after 0.3 s.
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
    /// Flashes a reduced-blue tint for 0.1 s, then translucent white (alpha about 0.71) for 0.1 s,
    /// then opaque white. If hits overlap, the last coroutine to finish leaves the sprite opaque.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorR = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = colorR;
        yield return new WaitForSeconds(0.1f);
        Color colorW = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = colorW;
        yield return new WaitForSeconds(0.1f);
        Color colorA = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorA;
    }

    /// <summary>
    /// Draws the vision, close and attack radii in the editor; rangePersecution is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }


}
