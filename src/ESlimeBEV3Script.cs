/*
 * Controls one slime enemy per physics step. FixedUpdate chases the player inside
 * rangePersecution, turns toward them, and lets Attacking fire two projectiles 0.5 s apart. Most
 * damage here scales with the player's level: EnemyMaxHP, called from Start, copies the level into
 * PLD, derives PLDamage from it and, at five milestone levels, sets MaxHP from the same number.
 * Trigger entries choose a damage method by tag; CheckHP then plays the hurt sound or schedules
 * EnemyDefeat, which spawns effects and drops and grants experience and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// faceLeft and enemyDefeated are static and shared by every instance, while the knockback, attack
/// and drop-cycle state belong to each object.
/// </summary>
public class ESlimeBEV3Script : MonoBehaviour
{
    /// <summary>
    /// Looked up once in Start through the "Player" tag; Start throws if no such object exists.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Kept at the inspector value except at levels 5, 10, 15, 20 and 25, where EnemyMaxHP sets it
    /// to 4 * level + 17.
    /// </summary>
    public float MaxHP = 7;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// The knockback check at the start of each step leaves this at 3 whenever the chase actually
    /// runs.
    /// </summary>
    public float enemySpeed = 3;
   

    /// <summary>
    /// Can drop below zero after a hit; EnemyHPController clamps it on the following step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Drop-cycle phase set by RandomizeDrop; an orb drops only if it is 2 when EnemyDefeat runs.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Only the exact value 1 makes EnemyDefeat spawn the recovery drop.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    
    public float rangePersecution = 5f;
    public float playerPos;

private float inicialSpeed = 2;
    /// <summary>
    /// Static: every slime writes it when turning, so it reflects the last slime to turn.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Set by the distance test and consumed by Attacking. When ToEvent is not 0 inside
    /// rangeAttack, it stays unchanged.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// Stays true for 3 s after a volley starts, blocking both the chase and a new volley.
    /// </summary>
    public bool Attack;
    /// <summary>
    /// Static and reset to false by Start and CheckHP in any instance; the shown code never sets it
    /// true.
    /// </summary>
    public static bool enemyDefeated;

    /// <summary>
    /// Lasts 0.1 s after a hit; it stops the chase and blocks all non-gatling damage.
    /// </summary>
    public bool EnemyOnKnockBack; 
    /// <summary>
    /// Lasts 0.3 s after a hit and guards only the gatling branch.
    /// </summary>
    public bool EnemyKnockBack;
    
    public bool CanMove;
  

    /// <summary>
    /// Spawn points for the defeat effect, non-gatling hit effect, orb, projectiles and recovery
    /// drop.
    /// </summary>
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

    /// <summary>
    /// Overwritten in Start with PlayerScript.PlayerLevel, so any inspector value is lost.
    /// </summary>
    public float PLD;
    /// <summary>
    /// Base damage per hit, set in EnemyMaxHP to 2 * level + 0.5. Level 1 gives 2.5 and level 5
    /// gives 10.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Ease rate for the bar. At a 0.02 s step it allows 2 fill units per step, so any change
    /// completes in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fraction that RefreshHP writes and EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;
    
    public Transform CanvasPos;
    public GameObject CanvasE; 

    
    [SerializeField] private Vector2 enemyPosition;

    void Start()
    {
        // Disables collisions between layers 9 and 10 across the whole 2D physics world.
        Physics2D.IgnoreLayerCollision(9,10,true);

        // Must run first: it sets MaxHP and PLDamage, and the next line copies MaxHP into
        // actualHP.
        EnemyMaxHP();
        actualHP = MaxHP;

        // Takes this object's Rigidbody2D, replacing whatever the inspector held.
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
        EnemyHPBarr.fillAmount = 1 ;
        // At spawn actualHP equals MaxHP, so the bar starts full and the matching target leaves
        // nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP); 
    }


    void FixedUpdate()
    {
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


        // Distance from the rigidbody to the player. A player 3 units right and 4 up is 5 away,
        // still inside the default rangePersecution because the test uses <=.
        playerPos = Vector2.Distance((Vector2)player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        playerPos = Vector2.Distance((Vector2)player.position, rb2D.position);

         // Moves only when within rangePersecution, not in knockback, not attacking, and with
         // PlayerScript.ToEvent equal to 0.
         if (playerPos <= rangePersecution && !EnemyOnKnockBack)
        {
            if(Attack == false)
            {
                if(PlayerScript.ToEvent == 0)
                {
                    Vector2 playerVector = new Vector2(player.position.x, player.position.y);
                    // A step of enemySpeed * deltaTime that never overshoots: 3 * 0.02 = 0.06
                    // units per physics step.
                    Vector2 enemyVector = Vector2.MoveTowards(rb2D.position, playerVector, enemySpeed * Time.deltaTime);
                    rb2D.MovePosition(enemyVector);
                }
                
            }
        }
        
        if(playerPos <  rangeClose)
        {            
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        if(Attack == true)
        {
           enemySpeed = 0;
        }
           
     
        if(Attack == false)
        {
            enemySpeed = 3;
        }
       
        // The Move flag is written true on every step regardless of movement.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        
        // Places the HP canvas one world unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
     
        // Using the defaults (rangeAttack 1.5, rangeClose 2), exactly 1.5 falls to the final
        // branch and clears OnRange; under 1.5 it is set only when ToEvent is 0.
        if(playerPos < rangeAttack)
        {
            if(PlayerScript.ToEvent == 0)
            {   
                OnRange = true;
            }    

        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }
        


        // Scale x is +0.35 with the player to the left and -0.35 to the right, and the canvas
        // mirrors with it. Equal x keeps the previous facing.
        if (player.position.x < transform.position.x)
        {
          transform.localScale = new Vector3(0.350f, 0.350f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2000f, 0.2000f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
          transform.localScale = new Vector3(-0.350f, 0.350f, 1);
            faceLeft = false;          
            CanvasE.transform.localScale = new Vector3(-0.2000f, 0.2000f, 1);
        }
     
        // OnRange was refreshed earlier in this step, so a volley can begin on the same step the
        // player comes in range.
        Attacking();

        // Starts another RandomizeDrop on each step; the copies that find i non-zero finish
        // immediately.
        StartCoroutine(RandomizeDrop());
        int randDrop = Random.Range( 0,  RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and schedules the second for 0.5 s later. Attack is raised first,
    /// so later steps cannot open another volley until CanAttack lowers it.
    /// </summary>
    private void Attacking()
    {
        
        if(OnRange == true && Attack == false)
        {
            if(PlayerScript.ToEvent == 0)
            {               
                Attack = true;
                CanMove = false;
                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation );
                // The method is found by this name string; renaming SpawnProjectil without
                // updating it drops the second shot.
                Invoke("SpawnProjectil", 0.5f);
                StartCoroutine(CanAttack());
            }               
          
        }
       
     
    }

   /// <summary>
   /// Spawns from ProjectilSpawn as it stands 0.5 s after the first shot.
   /// </summary>
   private void SpawnProjectil()
   {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
   }

     /// <summary>
     /// Counting from the first shot, CanMove returns at 0.5 s and Attack clears at 3.0 s, which
     /// gives one volley per 3 s at most.
     /// </summary>
     IEnumerator CanAttack()
    {
        yield return new  WaitForSeconds(0.5f);
        CanMove = true;
        yield return new  WaitForSeconds(2.5f);
        Attack = false;
    }  

    /// <summary>
    /// Per copy: i is 0 for 1 s, then 1 for 1 s, then 2 for 2 s, then back to 0. The inner checks
    /// always pass because each follows its own assignment.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new  WaitForSeconds(1f);
            i = 1;

            if(i == 1)
            {
                yield return new  WaitForSeconds(1f);
                i = 2;

                if(i == 2)
                {
                    yield return new  WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each tag branch spawns a hit effect, applies its damage, runs CheckHP, and starts the
    /// knockback and flash coroutines. A collider has one tag, so one branch at most runs, and
    /// other tags are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The gatling branch is gated by the 0.3 s flag and places the effect at the bullet rather
        // than at PointImpact.
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position,  colPos.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // This and the remaining weapon branches wait only for the 0.1 s EnemyOnKnockBack window.
        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

         if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

         if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

         if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,  PointImpact.rotation );
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        
    }

    /// <summary>
    /// Bullet and gatling hits deal PLDamage. At level 5 that is 10.5, so a 37 HP slime goes to
    /// 26.5, 16 and 5.5, then falls to the fourth hit at -5.
    /// </summary>
    public void DownHP()
    { 
             actualHP = actualHP - PLDamage;             
             RefreshHP(actualHP / MaxHP);            
    }

     /// <summary>
     /// Grenade (25) and Splash (20) ignore the player level.
     /// </summary>
     public void DownHPG()
    {          
             actualHP = actualHP - 25;
                   
             RefreshHP(actualHP / MaxHP);
    }
     public void DownHPS()
    {
                 actualHP = actualHP - 20;              
             RefreshHP(actualHP / MaxHP);          
    }


    /// <summary>
    /// BulletB and BulletE add 12 to PLDamage, BulletC adds 10 and BulletD adds 9. At level 10
    /// (PLDamage 20.5), that gives 32.5, 30.5 and 29.5.
    /// </summary>
    public void DownHPb()
    {           
             actualHP = actualHP - (PLDamage + 12);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPc()
    {           
             actualHP = actualHP - (PLDamage + 10);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPd()
    {           
             actualHP = actualHP - (PLDamage + 9);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPe()
    {           
             actualHP = actualHP - (PLDamage + 12);          
             RefreshHP(actualHP / MaxHP);  
    }


    /// <summary>
    /// At zero or below, the hurt sound is skipped and EnemyDefeat runs 0.1 s later through Invoke.
    /// </summary>
    public void CheckHP()
    {   
     enemyDefeated = false; 
        if(actualHP <= 0)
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
    /// Stores the target only; the bar catches up on the next FixedUpdate. The value may be
    /// negative, for example -5 / 37.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// actualState was stored before the clamps, so it can sit below 0 after actualHP is clamped;
    /// Image.fillAmount itself stays within 0..1.
    /// </summary>
    void EnemyHPController()
    {
        if ( EnemyHPBarr.fillAmount != actualState)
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
    /// Destroy completes only at the end of the frame, so the code after it still runs. Each call
    /// adds 28 experience and 22 score.
    /// </summary>
    public void EnemyDefeat()
    {
       
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,  EnDefPartic.rotation );

        // An orb spawns only if the drop cycle is at i == 2 at this moment.
        if(i == 2)
        {
             Instantiate(OrbePrefab, SpawnOrbe.position,  SpawnOrbe.rotation );
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position,  SpawnDropRecovery.rotation );
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 28;
        PlayerScript.Score = PlayerScript.Score + 22;
    }

    /// <summary>
    /// PLDamage is derived at every level, but MaxHP changes only at levels 5, 10, 15, 20 and 25.
    /// There, (PLDamage + 0.5) * 2 + 15 works out to 4 * level + 17, giving 37, 57, 77, 97 and 117.
    /// </summary>
    private void EnemyMaxHP()
    {         
        PLD = PlayerScript.PlayerLevel;

        // For example, level 5 gives 5 * 2 + 1 - 0.5 = 10.5.
        PLDamage = (PLD * 2) + 1  - 0.5f;
       
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }

         if(PlayerScript.PlayerLevel == 10)
        {
           MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }

         if(PlayerScript.PlayerLevel == 15)
        {
           MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }

         if(PlayerScript.PlayerLevel == 20)
        {
           MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }

          if(PlayerScript.PlayerLevel == 25)
        {
           MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
    }
    /// <summary>
    /// Both flags go up together. The short one clears after 0.1 s and the long one after 0.3 s in
    /// total. An earlier run can clear EnemyKnockBack before a later run's 0.3 s has passed.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new  WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;  
        yield return new  WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

        /// <summary>
        /// Pale yellow tint for 0.1 s, then white at alpha about 0.71 for 0.1 s, then plain white.
        /// Overlapping flashes leave the colour from the last write.
        /// </summary>
        IEnumerator ChangeColorEnemy()
        {
            Color Yellow = new Color(1f, 1f, 0.6666667f, 1f);
            spriteRenderer.color = Yellow;
            yield return new  WaitForSeconds(0.1f);

            Color RedLight = new Color(1f, 1f, 1f, 0.7058824f);
            spriteRenderer.color = RedLight;
            yield return new  WaitForSeconds(0.1f);

            Color normal = new Color(1f, 1f, 1f, 1f);
            spriteRenderer.color = normal;
        }

        /// <summary>
        /// Editor-only helper that draws green circles for four of the ranges around the current
        /// position.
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
