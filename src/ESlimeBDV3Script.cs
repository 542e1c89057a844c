/*
 * Drives one slime enemy on each physics step: it measures the distance to the player, chases with
 * Rigidbody2D.MovePosition inside rangePersecution, turns toward the player and starts a two-shot
 * volley through Attacking once OnRange is set. Trigger hits pick a fixed damage amount by
 * collider tag, lower actualHP, and then either play the hurt sound or schedule EnemyDefeat. Each
 * hit also opens a short knockback window and starts a colour flash. The HP bar never reads
 * actualHP directly: RefreshHP stores a target fraction in actualState, and EnemyHPController
 * eases fillAmount toward it on each FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged slime that chases the player inside rangePersecution, fires two projectiles half a second
/// apart when inside rangeAttack, and takes fixed damage per weapon tag. Its state flags are
/// per instance, so no other instance of this class shares them.
/// </summary>
public class ESlimeBDV3Script : MonoBehaviour
{
    /// <summary>
    /// Found once in Start by the "Player" tag and read on every FixedUpdate; Start throws if no
    /// object carries that tag.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Inspector default. EnemyMaxHP replaces it only when PlayerLevel is exactly 5, 10, 15, 20 or
    /// 25, so a slime spawned at level 7 keeps this value.
    /// </summary>
    public float MaxHP = 7;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// When the chase runs, EnemyOnKnockBack is false, so the knockback check has just set this to
    /// 3.
    /// </summary>
    public float enemySpeed = 3;
   

    /// <summary>
    /// Current health. Hits can push it below zero, and EnemyHPController clamps it back into
    /// 0..MaxHP on the next step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Phase of the RandomizeDrop cycle, 0, 1 or 2; EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Compared with exactly 1 in EnemyDefeat; any other value spawns no recovery drop.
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
    /// Static flags are shared by all live instances, but one slime's knockback or attack cooldown
    /// is its own and freezes or frees only that slime.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Written by the distance test in FixedUpdate and read by Attacking. Inside rangeAttack with
    /// ToEvent not 0, it keeps whatever value it had.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// True from the first shot until CanAttack clears it 3 s later. While it is true the slime
    /// neither chases nor starts another volley.
    /// </summary>
    public bool Attack;
    /// <summary>
    /// Static, so Start or CheckHP in any slime writes it for all of them; the shown code only ever
    /// writes false to it.
    /// </summary>
    public static bool enemyDefeated;

    /// <summary>
    /// True for 0.1 s after a hit; it blocks the chase and every damage branch except the gatling
    /// one.
    /// </summary>
    public bool EnemyOnKnockBack; 
    /// <summary>
    /// True for 0.3 s after a hit and checked only by the BulletGatlingun branch, so gatling damage
    /// lands at most about every 0.3 s.
    /// </summary>
    public bool EnemyKnockBack;
    
    public bool CanMove;
  

    /// <summary>
    /// Spawn points, in order: defeat effect, non-gatling hit effect, orb, both projectiles and
    /// recovery drop.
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

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Ease rate for the HP bar. With a 0.02 s fixed step, 100 * 0.02 = 2 fill units per step, more
    /// than the whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill fraction, written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;
    
    public Transform CanvasPos;
    public GameObject CanvasE; 

    
    [SerializeField] private Vector2 enemyPosition;

    void Start()
    {
        // Counts this slime as alive; EnemyDefeat lowers the same static counter.
        StageTimeScript.NoEnemiesOnField++;

        // Turns off collisions between layers 9 and 10 for the whole 2D physics world, not just
        // for this object.
        Physics2D.IgnoreLayerCollision(9,10,true);

        // MaxHP has to be settled before actualHP copies it on the next line.
        EnemyMaxHP();
        actualHP = MaxHP;

        // Replaces any rb2D set in the inspector with this object's own Rigidbody2D.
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
        // The bar ends at actualHP / MaxHP, which is 1 at spawn. RefreshHP sets the same target,
        // so EnemyHPController has nothing to ease at first.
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


        // Straight-line distance from the rigidbody to the player. For example, the player at (3,
        // 4) and the slime at (0, 0) gives 5, which still counts for the default rangePersecution
        // because that test uses <=.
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

         // The chase needs all four conditions: within rangePersecution, out of knockback, not
         // mid-volley, and PlayerScript.ToEvent at 0.
         if (playerPos <= rangePersecution && !EnemyOnKnockBack)
        {
            if(Attack == false)
            {
                if(PlayerScript.ToEvent == 0)
                {
                    Vector2 playerVector = new Vector2(player.position.x, player.position.y);
                    // MoveTowards caps the step at enemySpeed * deltaTime and never passes the
                    // target. At 3 units/s and a 0.02 s step, the slime closes 0.06 units per
                    // physics step.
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
       
        // Move is set true on every step, whether or not the slime actually moved.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        
        // Keeps the HP canvas one unit above CanvasPos in world space.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
     
        // With the defaults rangeAttack 1.5 and rangeClose 2, a distance of exactly 1.5 falls
        // through to the last branch and clears OnRange. Below 1.5, OnRange is set only while
        // ToEvent is 0.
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
        


        // A positive x scale faces a player on the left and a negative one faces a player on the
        // right. When both x values are equal, neither branch runs and the facing stays as it was.
        // The canvas x scale follows the same sign.
        if (player.position.x < transform.position.x)
        {
          transform.localScale = new Vector3(0.350f, 0.350f, 1);
            // faceLeft is static, so the slime that last ran this branch decides the value every
            // instance sees.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2000f, 0.2000f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
          transform.localScale = new Vector3(-0.350f, 0.350f, 1);
            faceLeft = false;          
            CanvasE.transform.localScale = new Vector3(-0.2000f, 0.2000f, 1);
        }
     
        // Runs after OnRange is updated in this same step, so a volley can start on the step the
        // player enters rangeAttack.
        Attacking();

        // A new RandomizeDrop coroutine starts on every physics step. Copies started while i is
        // not 0 end at once.
        StartCoroutine(RandomizeDrop());
        int randDrop = Random.Range( 0,  RandomDrop.Length);
    }

    /// <summary>
    /// The first projectile spawns at once and the second follows through Invoke. Attack is set
    /// before anything else, so the next step cannot open a second volley.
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
                // Invoke finds SpawnProjectil by its name string, so renaming that method without
                // changing this string stops the second shot.
                Invoke("SpawnProjectil", 0.5f);
                StartCoroutine(CanAttack());
            }               
          
        }
       
     
    }

   /// <summary>
   /// Uses ProjectilSpawn's position and rotation at the moment of the call, 0.5 s after the first
   /// shot.
   /// </summary>
   private void SpawnProjectil()
   {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
   }

     /// <summary>
     /// Measured from the first shot: CanMove returns to true at 0.5 s and Attack to false at 3.0
     /// s, so volleys start at most once every 3 s.
     /// </summary>
     IEnumerator CanAttack()
    {
        yield return new  WaitForSeconds(0.5f);
        CanMove = true;
        yield return new  WaitForSeconds(2.5f);
        Attack = false;
    }  

    /// <summary>
    /// One pass holds i at 0 for 1 s, at 1 for 1 s and at 2 for 2 s, then sets it back to 0. Each
    /// nested check holds because it follows the assignment just above it.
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
    /// Every tag branch runs the same steps: hit effect, damage, CheckHP, then the knockback and
    /// flash coroutines. A collider carries one tag, so at most one damage method runs per trigger
    /// entry, and any other tag does nothing.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits use the longer EnemyKnockBack gate and spawn the effect at the bullet
        // itself rather than at PointImpact.
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position,  colPos.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // This and every later weapon branch is gated by the 0.1 s EnemyOnKnockBack window.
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
    /// Fixed damage per tag: Bullet and gatling 19, BulletB and BulletC 22, BulletD 31, BulletE 33,
    /// Grenade 25, Splash 20. At level 5 (MaxHP 32), one Bullet leaves 13, a fraction of about
    /// 0.41, and a second leaves -6.
    /// </summary>
    public void DownHP()
    { 
             actualHP = actualHP - 19;             
             RefreshHP(actualHP / MaxHP);            
    }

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


    public void DownHPb()
    {           
             actualHP = actualHP - (22);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPc()
    {           
             actualHP = actualHP - (22);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPd()
    {           
             actualHP = actualHP - (31);          
             RefreshHP(actualHP / MaxHP);  
    }

    public void DownHPe()
    {           
             actualHP = actualHP - (33);          
             RefreshHP(actualHP / MaxHP);  
    }


    /// <summary>
    /// At zero or below, EnemyDefeat is scheduled 0.1 s later instead of running now, and no hurt
    /// sound plays.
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
    /// Only stores the target; the bar moves on the next EnemyHPController call. The fraction can
    /// be negative here, for example -6 / 32.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// The clamps run after the target fraction was stored, so actualState can keep a value below 0
    /// even once actualHP is clamped; Image.fillAmount itself stays within 0..1.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
    /// Each call grants 28 experience and 22 score and lowers NoEnemiesOnField by one.
    /// </summary>
    public void EnemyDefeat()
    {
       
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,  EnDefPartic.rotation );

        // The orb appears only if the drop cycle is in its i == 2 phase at this moment.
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

        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Exact level matches only: levels 5, 10, 15, 20 and 25 give 32, 38, 43, 49 and 57 HP, and
    /// every other level keeps the inspector MaxHP.
    /// </summary>
    private void EnemyMaxHP()
    {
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
    /// <summary>
    /// Both flags rise together. EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack after a
    /// further 0.2 s. A run started by an earlier hit can clear EnemyKnockBack before a later run's
    /// 0.3 s is up.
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
        /// Flash on the sprite: a pale yellow tint (1, 1, 0.667) for 0.1 s, then white at alpha
        /// about 0.71 for 0.1 s, then plain white. If two flashes overlap, the last colour written
        /// wins.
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
        /// Called only in the editor; it draws four green circles for rangeVision, rangeClose,
        /// rangeAttack and rangePersecution around the current position.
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
