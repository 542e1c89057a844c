/*
 * Runs one ranged enemy whose health and per-hit damage scale with the player's level. It shows
 * its health on a bar that follows it and rewards the player on defeat. Start calls EnemyMaxHP to
 * set MaxHP and PLDamage, then fills actualHP and the bar target. Each physics step, FixedUpdate
 * measures the distance to the player, fires when the player is close and on its left, updates
 * facing and the bar, restarts the drop timer and draws a new random index into test. A
 * "BulletGatlingun" hit subtracts PLDamage, retargets the bar, and either plays the hurt sound or
 * schedules EnemyDefeat, which reads i and test for drops and adds level rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06C2V2Script : MonoBehaviour
{
    // ================================== [ ENEMY DETECT ] ==================================
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private float inicialSpeed = 2f;
    /// <summary>
    /// EnemyHPController uses this as the bar's rate. Multiplied by a fixed step of 0.02 s it gives
    /// 2 per step, more than the whole 0–1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    // ================================== [ COMPONENTE ENEMY ] ==================================
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;


    // ================================== [ PLAYER POSITION ] =====================================
    public float playerPos;
    // ================================== [ FACE LEFT OR RIGHT ] ==================================
    public static bool faceLeft;
    // ================================== [ ENEMIGO PERSECUCIÓN ] ==================================
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Stepped 0, 1, 2 and back by RandomizeDrop; an orb drops on defeat only when it is 2.
    /// </summary>
    private int i;

    //RECOVERY CHANCE
    public float DropRecovery;
    public float[] RandomDrop;

    public float actualHP;
    /// <summary>
    /// EnemyMaxHP overwrites this in Start, so a value set in the inspector has no effect.
    /// </summary>
    public float MaxHP;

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
    /// Static and shared by every instance of this class; Start and each CheckHP set it back to
    /// false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    //UI BAR HP
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Health removed per hit, set by EnemyMaxHP to 2 × level − 0.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction written by RefreshHP; the bar image moves toward it each step.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Holds the last random index drawn in FixedUpdate; EnemyDefeat spawns the recovery drop when
    /// it is 1.
    /// </summary>
    public float test;

    // ========================================================================================================
    //                                          START && FIXED UPDATE
    // ========================================================================================================
    // Start is called before the first frame update
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP = MaxHP, because it sets MaxHP and PLDamage from the current
        // player level.
        EnemyMaxHP();

        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        // The ratio is 1 here, so the bar's target starts full.
        RefreshHP(actualHP / MaxHP);
        // Replaces any inspector value; FixedUpdate reads rb2D.position, so the object needs a
        // Rigidbody2D.
        rb2D = GetComponent<Rigidbody2D>();
        this.transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // Distance from the player's transform to this body's physics position, compared below
        // with rangeAttack.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only when the player is on its left.
        if(playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0 && this.player.position.x < this.transform.position.x )
        {
            // Example: with rangeAttack at 2, a player 1.5 units away on the left makes it fire if
            // the cooldown and event checks pass, while the same player on the right does not.
            Attacking();
        }

        //================================== [ DETECT && FLIP ] ==================================
        if(this.player.position.x < this.transform.position.x){
            // faceLeft is one static value for all instances, so whichever instance runs last in a
            // step leaves its result; equal x leaves it unchanged.
            faceLeft = true;
        }else if(this.player.position.x > this.transform.position.x){
            faceLeft = false;
        }

        
        StartCoroutine( RandomizeDrop() );
        animator.SetBool("Move", true);

        // Rewrites the max HP label each step; MaxHP keeps the value Start gave it.
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Keeps the health bar canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1) ;

        // A second start in the same step; only passes that find i at 0 move it, so this one adds
        // more overlapping timers.
        StartCoroutine( RandomizeDrop() );

        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // Length − 1. The recovery drop needs 1: with four entries that is one chance in four on
        // the step before defeat, and with fewer than two entries it is never 1.
        int randomIndex = Random.Range(0, RandomDrop.Length);

        test = randomIndex;
    }

    // ========================================================================================================
    //                                        ENEMY ATTACK
    // ========================================================================================================

    // ================================== [ ENEMY ATTACK ] ==================================
    void Attacking()
    {
        // The lock is taken before spawning so the next steps see it until CanAttack clears it two
        // seconds later.
        Attack = true;

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine( CanAttack() );
        

    }

    // ================================== [ ENEMY ATTACK COOLDOWN ] ==================================
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);

        Attack = false;
    }

    // ========================================================================================================
    //                                           RANDOM DROP
    // ========================================================================================================

    // ================================== [ RANDOMIZE DROP EXP ORE ] ==================================
    IEnumerator RandomizeDrop()
    {
        // A pass that sees i at 0 sets it to 1 after one second, to 2 after another, and back to 0
        // after two more; since FixedUpdate starts two per step, many passes overlap and each
        // writes i on its own timer.
        if( i == 0 )
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if( i == 1 )
            {
                yield return new WaitForSeconds(1);
                
                i = 2;

                if( i == 2 )
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }


    // ========================================================================================================
    //                                          ENEMY HIT && DAMAGE && DEFEATED
    // ========================================================================================================

    // ================================== [ BULLET ] ==================================
    //Si la bala golpea el collider el enemigo recibe daño
    void OnTriggerEnter2D(Collider2D col)
    {
        
        // Only this one tag hurts this enemy, and hits are ignored while EnemyOnKnockBack is true,
        // which OutOfKnockBack keeps for 0.1 s after each hit.
        if( col.gameObject.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            // Unlike PointImpact, these particles take the bullet's own position and rotation.
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            StartCoroutine( ChangeColorEnemy() );
        }

    }

    // ================================== [ ENEMY RECEIVE DAMAGE ] ==================================
    public void DownHP()
    {
        // Example: level 3 gives PLDamage 5.5 and MaxHP 152, so 28 hits defeat it, since 27 × 5.5
        // = 148.5 still leaves health.
        actualHP = actualHP - PLDamage;
        // Only the bar target is set here, and on the killing hit the fraction can be below 0; the
        // fill itself moves in EnemyHPController.
        RefreshHP(actualHP/MaxHP);
    }

    // ================================== [ CHECK ACTUAL HP ] ==================================
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
            
        }
        else
        {
            // Plays the hurt sound only when health stays above zero, restarting the clip on each
            // such hit.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {
       actualState = healthPercentage;
    }

    private void EnemyHPController() 
    {
        #region EnemyHPBar
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // MoveTowards changes fillAmount by at most Time.deltaTime × speed toward actualState
            // and does not overshoot it.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed);
        }
        // The clamp runs here, after DownHP has already set the bar target, so actualHP ends up
        // within 0 to MaxHP while the target from the killing hit keeps the unclamped ratio.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
        #endregion
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawning and rewards below still
        // run.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);  
        }   

        // Uses the index drawn in the most recent FixedUpdate, so the drop is decided by that last
        // roll.
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);  
        }


        // Level 25 and up adds 25 LevelExp and 29 LevelPoints; below 25 adds 18 and 15. The two
        // checks are exclusive, so exactly one applies.
        if(PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29;
        }
        if(PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 18;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15;        
        }
        // Sets Stage0Script.E07InStage to 1 only when GameStatusScript.OnStage is 1.
        if(GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }  
    }

    //========================================================================================================	
    //  MANEJADOR DE VIDA 																		
    //========================================================================================================

	private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Simplifies to 2 × level − 0.5; level 10 gives 19.5.
        PLDamage = 0.5f + (PLD * 2) - 1;

        // The bands do not overlap and cover every level, so exactly one sets MaxHP = 2 × level ×
        // factor + 2, with the factor falling from 25 to 12 as level rises. Example: level 10 uses
        // 18, giving 20 × 18 + 2 = 362 HP, which takes 19 hits at 19.5 each.
        if( PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 25) + 2;
        }
        
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 2;
        }
        
        if( PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 18 + 2;
        }
        
        if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 15 + 2;
        }
       
        if( PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 14 + 2;
        }
        if( PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 12 + 2;
        }
    }

    // ================================== [ OUT KNOCK BACK ] ==================================
    IEnumerator OutOfKnockBack()
    {
        // Both flags go up together. EnemyOnKnockBack, the one OnTriggerEnter2D checks, drops
        // after 0.1 s, and EnemyKnockBack drops after 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        
        
        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;
        
        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
        
    }

    // ================================== [ CHANGE COLOR ENEMY ] ==================================
    IEnumerator ChangeColorEnemy()
    {
        
        // Tints the sprite pale yellow for 0.1 s, makes it partly transparent for 0.1 s, then
        // restores opaque white; a new hit restarts this sequence alongside any that is still
        // running.
        Color Changecolor1 = new Color (1f,1f,0.6666667f,1f);
        spriteRenderer.color = Changecolor1;

        yield return new WaitForSeconds(0.1f);

        Color Changecolor2 = new Color (1f,1f,1f,0.7058824f);
        spriteRenderer.color = Changecolor2;

        yield return new WaitForSeconds(0.1f);

        Color Originalcolor = new Color (1f,1f,1f,1f);
        spriteRenderer.color = Originalcolor;

    
    }

    //SphereDetectmenEnemy

    void OnDrawGizmos()
    {
        // Editor-only circles for the three ranges, centred on the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
