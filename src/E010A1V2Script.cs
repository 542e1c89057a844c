/*
 * Drives one ranged enemy. Each physics step it faces the player, walks toward the player inside
 * the pursuit radius, fires a two-shot volley inside attack range and keeps its floating health
 * bar in step with its HP. Bullets arrive through OnTriggerEnter2D, which lowers HP by a damage
 * value derived from the player level, starts a short hit lockout and a color flash, and schedules
 * EnemyDefeat once HP reaches zero. Defeat destroys the object, spawns particles and optional
 * drops, and adds experience and points to PlayerScript's statics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// faceLeft and enemyDefeated are statics shared by every instance of this class. Attack, knockback
/// and move state belong to each enemy.
/// </summary>
public class E010A1V2Script : MonoBehaviour
{
    private Transform player;
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    [SerializeField]
    private Vector2 enemyPosition;
    private float inicialSpeed = 2f;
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
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Bar speed in fill units per second; over a 0.02 s step that is 2 units, more than the whole
    /// 0 to 1 range, so the bar jumps to its target in one step.
    /// </summary>
    private float speed = 100f;

  
    // Start is called before the first frame update
    void Start()
    {
        // IgnoreLayerCollision is global, so layers 9 and 10 stop colliding for every object.
        Physics2D.IgnoreLayerCollision(9,10, true);
        // This must run before actualHP is set, because it computes MaxHP; it also fixes PLDamage
        // once, so later level-ups don't change this enemy.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // This throws if no object tagged Player exists, because FindGameObjectWithTag then
        // returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, 
        actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        // actualHP equals MaxHP here, so the bar starts full and stays that way until the first
        // hit changes the target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
        
     
    }

    void FixedUpdate()
    {
        // This point lies one unit toward the player, along x whenever the x values differ and
        // along y otherwise; only the animation choice uses it. Player (2, 5) and enemy (4, 0)
        // give (3, 0), which selects MoveLeft.
        if(player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
           
        }else if(player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
               
        }else if(player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
           
        }else if(player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
             
        }else if(player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
             
        }else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } 

        // Each branch sets one direction true and the other three false; while
        // PlayerScript.ToEvent is nonzero, nothing changes.
        if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
           
           
        }else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
             animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
               
        }else if(enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
            
        }else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
          
        }
   
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;

        }else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }



        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Pursuit excludes knockback, so enemySpeed is 3 here: over a 0.02 s step the enemy moves
        // at most 0.06 units and never past the player.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && 
        PlayerScript.ToEvent == 0) //ENEMY FOLLOW PLAYER
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPost = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPost);
        }

        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }else{enemySpeed = 3f;}

        if(Attack == true)
        {
            enemySpeed = 0f;
        }

        if(Attack == false)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1f);

        // With the default ranges (attack 1.5, close 2), OnRange ends true only when the player is
        // nearer than 1.5 and no event runs; otherwise one of the later branches clears it.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0) //ATTACK
        {
            OnRange = true;
            
        }else if(playerPos > rangeAttack)
        {
            OnRange = false;
            
        }else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Flips the sprite and the canvas x scale toward the player; when the x values are equal,
        // the last facing stays.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);

        }

        Attacking();

        // A new RandomizeDrop starts every step; any run that begins while i is not 0 ends at
        // once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }




    /// <summary>
    /// Fires two shots 0.5 s apart; CanAttack frees movement after 0.5 s and clears Attack after 3
    /// s, which is the shortest gap between volleys.
    /// </summary>
    private void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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

    IEnumerator CanAttack()
    {
         yield return new WaitForSeconds(0.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);

            Attack = false;
    }

    /// <summary>
    /// Starting from i = 0: i becomes 1 after 1 s, 2 after 2 s and 0 again after 4 s. EnemyDefeat
    /// drops an orb only while i is 2.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyKnockBack stays true for 0.3 s after a hit, so bullets in that window are ignored;
        // DownHP must run before CheckHP so the check sees the new HP.
        if(col.tag == "BulletGatlingun" &&  EnemyKnockBack == false)
        {
            
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
    }

    public void DownHP()
    {
        // At player level 1, each hit removes 3.5.
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        
        // Schedules EnemyDefeat 0.1 s later; the 0.3 s hit lockout outlasts that delay, so each
        // kill schedules it only once.
        if(actualHP <= 0)
        {   
            Invoke("EnemyDefeat", 0.1f);
        }else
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
    /// Steps the bar toward the fraction RefreshHP stored, then clamps actualHP into the range 0 to
    /// MaxHP.
    /// </summary>
    void EnemyHPController()
    {
         if(EnemyHPBarr.fillAmount != actualState)
        {
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, 
        actualState, Time.deltaTime * speed);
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


    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the code below still runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, 
        EnDefPartic.rotation);

        if(i == 2)
        {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // A recovery item spawns only when DropRecovery is exactly 1.
        if(DropRecovery == 1)
        {
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, 
        SpawnDropRecovery.rotation);
        }
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }


     /// <summary>
     /// PLDamage = 3 * level + 0.5, and MaxHP = (PLDamage + 0.5) * factor + 1, with the factor
     /// falling from 12 to 1 across level bands of 5. Level 1: 3.5 damage and MaxHP 49, so fourteen
     /// hits. Level 25: 75.5 damage and MaxHP 77, so two hits.
     /// </summary>
     private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 3 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5)
        {
        MaxHP = (PLDamage + 0.5f) * 12 + 1;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
        MaxHP = (PLDamage + 0.5f) * 7 + 1;    
        } 
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
        MaxHP = (PLDamage + 0.5f) * 5 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
        MaxHP = (PLDamage + 0.5f) * 3 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 25)
        {
        MaxHP = (PLDamage + 0.5f) * 1 + 1;   
        }


    }

    /// <summary>
    /// EnemyOnKnockBack halts pursuit for 0.1 s; EnemyKnockBack, which OnTriggerEnter2D checks,
    /// lasts 0.3 s.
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
    /// Shows a tint for 0.1 s, then partial transparency for 0.1 s, then plain white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color SpriteRend = new Color(1,1,0.6666667f,1);
        spriteRenderer.color = SpriteRend;

        yield return new WaitForSeconds(0.1f);

        Color SpriteRend2 = new Color(1,1,1,0.7058824f);
        spriteRenderer.color = SpriteRend2;

        yield return new WaitForSeconds(0.1f);

        Color SpriteRend3 = new Color(1,1,1,1);
        spriteRenderer.color = SpriteRend3;
    }

    /// <summary>
    /// Editor-only outlines of the four ranges.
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
