/*
 * Runs one ranged enemy. Each physics step it updates its floating health bar, chases the player
 * while inside rangePersecution, decides whether the player is in firing range and turns to face
 * them. When in range and not already attacking, it fires two projectiles half a second apart and
 * then cannot fire again for three seconds. Trigger hits from tagged player shots subtract damage,
 * open a short knockback window that pauses the chase and blocks repeat hits, and flash the
 * sprite. At zero HP the enemy is destroyed, may leave an orb or a recovery pickup, and adds
 * experience and score to the static PlayerScript totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class E027V3Script : MonoBehaviour
{

    /// <summary>
    /// Found by the "Player" tag in Start; every distance, chase target and facing check reads it.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Current health: set to MaxHP in Start, lowered by the DownHP methods, and clamped to
    /// 0..MaxHP each physics step by EnemyHPController.
    /// </summary>
    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// FixedUpdate overwrites this every step (0 during knockback, 2 otherwise) before the chase
    /// uses it, so an Inspector value is replaced on the first step.
    /// </summary>
    public float enemySpeed = 2;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Drop phase, stepped 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat spawns the orb only when it is
    /// 2.
    /// </summary>
    private int i = 0;

    private float inicialSpeed = 2f;

    /// <summary>
    /// Read only by EnemyDefeat, which spawns the recovery pickup when it equals exactly 1; this
    /// class never writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Largest change of the bar's fill per second. At a 0.02 s physics step that is 2 per step,
    /// more than the whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every E027V3Script instance; the other
    /// flags belong to each enemy, so a hit or attack on one sets them for that enemy only.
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

    /// <summary>
    /// PLD copies the player level; PLDamage is the base shot damage that EnemyMaxHP derives from
    /// it.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio (actualHP / MaxHP) that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP = MaxHP, so the enemy starts at the level-derived maximum.
        EnemyMaxHP();
        // Disables collisions between physics layers 9 and 10 for the whole project, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        RefreshHP(actualHP/MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The fill is forced to 1 and then to the current ratio, and RefreshHP stores the same
        // ratio, so bar and target agree before the first FixedUpdate.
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
        // Keeps the health canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y +1f); 
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is chosen fresh each step, zero while knocked back and 2 otherwise, before the
        // chase below reads it.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2;
        }


        //enemy persecution
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // The chase runs only when the player is near enough, the enemy is neither knocked
            // back nor mid-attack, and PlayerScript.ToEvent is 0. MoveTowards never passes the
            // target; at speed 2 and a 0.02 s step the enemy moves at most 0.04 units.
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            
            rb2D.MovePosition(newPos);

        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2;
        }

        //AttackController
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Inside rangeAttack OnRange turns true and beyond it false. At exactly rangeAttack,
            // or inside it while ToEvent is nonzero, it keeps its last value unless the player is
            // inside rangeClose.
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
        if (player.position.x < transform.position.x)
        {
            // An x scale of 1 faces left and -1 mirrors the enemy to the right, with the canvas
            // scale sign set to match each case. With equal x positions neither branch runs and
            // the last facing stays. faceLeft is static, so every enemy writes to the same value.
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

        // A new drop coroutine starts every physics step. Those that find i nonzero end at once,
        // but each one started while i is still 0 runs its own timed sequence.
        StartCoroutine(RandomizeDrop());
        var RandomRecoveryDrop = Random.Range(0, RandomDrop.Length);
        
        
    }
   
    /// <summary>
    /// One projectile spawns immediately and a second 0.5 s later through Invoke; CanAttack then
    /// releases the attack lock.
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
    /// Restores CanMove after 0.5 s and clears Attack 2.5 s later, so a pair of shots comes at most
    /// once per 3 s and the chase stays stopped for that time.
    /// </summary>
    IEnumerator CanAttack()
    {
      
      yield return new WaitForSeconds(0.5f);
      CanMove = true;
      yield return new WaitForSeconds(2.5f);
      Attack = false;   
         
    }
    /// <summary>
    /// Moves i to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s from its start; the nested
    /// checks always pass because i was just assigned.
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
            } 
            if (i == 2)
            {
                yield return new WaitForSeconds(2f);
                i = 0;
            }       
        }     
    }

    /// <summary>
    /// Each tag picks a damage method, then the branch checks for death, starts knockback and
    /// flashes the sprite. Gatling hits are gated by the longer EnemyKnockBack window and show
    /// particles at the bullet; the other tags use the 0.1 s EnemyOnKnockBack window and
    /// PointImpact.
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

    /// <summary>
    /// Subtracts the base damage, e.g. 10.5 at player level 5. RefreshHP receives the unclamped
    /// ratio, which can fall below 0; Image.fillAmount clamps it to 0..1.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

   public void DownHPG()
    {
        actualHP -= 20; //   sets grenades damage
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 15; //   sets Splash damage
        RefreshHP(actualHP/MaxHP);
    }
 
    /// <summary>
    /// The lettered variants add a fixed bonus to PLDamage: b and e add 5, c adds 7, d adds 2. At
    /// level 5 a BulletC hit removes 17.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }
   
   public void DownHPc()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }
   
    /// <summary>
    /// Resets the static enemyDefeated for all instances. At 0 HP or less the defeat runs 0.1 s
    /// later through Invoke; otherwise the damage clip plays.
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
    /// Runs each physics step: it eases the bar toward actualState, then clamps actualHP into
    /// 0..MaxHP.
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i== 2)
        {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);    
        }
        if (DropRecovery == 1)
        {
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards go to static PlayerScript fields: 20 experience and 36 score per kill.
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
        
    }
    /// <summary>
    /// Base damage is level * 2 + 0.5, so level 5 gives 10.5. MaxHP is recomputed only at levels 5,
    /// 10, 15, 20 and 25, as (PLDamage + 0.5) * 2 + 50; at level 5 that is 11 * 2 + 50 = 72. At any
    /// other level MaxHP keeps its serialized value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +50  ;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +50  ;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +50  ;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +50  ;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage  + 0.5f) * 2 +50  ;
        }
        
    }

    //knockback
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack lasts 0.1 s and stops both the chase and non-gatling hits;
        // EnemyKnockBack lasts 0.3 s and blocks gatling hits only.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite with a lowered blue channel for 0.1 s, then plain white partly transparent
    /// for 0.1 s, then opaque white, which replaces any colour the renderer had before.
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
    /// Editor only: draws the vision, close, attack and chase radii as green circles around the
    /// enemy.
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
