/*
 * Runs one shooting enemy that does not move: it fires projectiles while OnRange is set, loses
 * health to tagged bullets, and is destroyed with a reward when health reaches zero. Each physics
 * step, FixedUpdate restarts the timer coroutine that cycles i and then calls Attacking. Attacking
 * spawns a projectile and uses the Attack flag to lock further shots for 2.5 seconds. A bullet
 * trigger picks one of five damage tables by tag and player level. CheckHP then either plays the
 * hurt sound or schedules EnemyDefeat, which reads i to decide on an orb and adds experience to
 * the player. enemyDefeated and faceLeft are static, so every instance of this class shares them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E06C2Script : MonoBehaviour
{
    // ================================== [ MAX HP  ENEMY ] ==================================
    public float MaxHP = 225f;
    
    // ================================== [ DETECMEN  ENEMY ] ==================================
    public float rangeVision = 5f;
    /// <summary>
    /// Only rangeVision, rangeClose and rangeAttack are read, and only by OnDrawGizmos to draw
    /// circles in the editor; none of these values decides when this enemy shoots.
    /// </summary>
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution =3.5f;


    // ================================== [ COMPONENTE ENEMY ] ==================================
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;


    // ================================== [ PLAYER POSITION ] =====================================
    public float playerPos;

    // ================================== [ FACE LEFT OR RIGHT ] ==================================
    public static bool faceLeft;

    // ================================== [ VARIABLE ] ==================================
    public bool OnRange;
    /// <summary>
    /// True from the moment a projectile spawns until CanAttack clears it, so it works as the shot
    /// lock.
    /// </summary>
    public bool Attack;
    /// <summary>
    /// Current health; the damage methods do not clamp it, so the killing hit usually leaves it
    /// below zero.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Static, so one value is shared by every enemy of this class; Start and every CheckHP set it
    /// back to false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    /// <summary>
    /// While true, OnTriggerEnter2D ignores every bullet tag; Start clears it, and OutOfKnockBack
    /// only waits on it if it is already true.
    /// </summary>
    public bool EnemyKnockBack;
    /// <summary>
    /// Stepped 0, 1, 2 and back by RandomizeDrop; EnemyDefeat drops an orb only when it reads 2.
    /// </summary>
    private int i;


    // ================================== [ POINTS SPAWN ] ==================================
    public Transform EnDefPartic;
    /// <summary>
    /// Hit particles appear here for every bullet tag, whatever point the bullet touched.
    /// </summary>
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;

    // ================================== [ PREFAB SPAWN ] ==================================
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;


    // ================================== [ SOUNDS ] ==================================
    public AudioSource audioSource;
    /// <summary>
    /// CheckHP plays this only on hits that leave health above zero, so a lethal hit makes no hurt
    /// sound here.
    /// </summary>
    public AudioClip soundDamage;


    // ========================================================================================================
    //                                          START && FIXED UPDATE
    // ========================================================================================================

    // Start is called before the first frame update
    void Start()
    {
        // Turns off contacts between physics layers 9 and 10 for the whole 2D physics world, not
        // just for this object, and the setting stays after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        // Writing the position back through a Vector2 keeps x and y and sets z to 0.
        this.transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        // Needs an object tagged "Player" in the scene when Start runs; otherwise
        // FindGameObjectWithTag returns null and reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // A new coroutine starts on every physics step; those that find i at 0 go on to move it,
        // and the rest end at once.
        StartCoroutine( RandomizeDrop() );
        Attacking();
    }



    // ========================================================================================================
    //                                        ENEMY ATTACK
    // ========================================================================================================

    // ================================== [ ENEMY ATTACK ] ==================================
    void Attacking()
    {
        // OnRange is never set here, so another script must set it; each instance of this class
        // has its own value.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0 )
        {
                // The lock is set before spawning, so the check fails on the following steps until
                // CanAttack clears it.
                Attack = true;

                // The projectile takes ProjectilSpawn's position and rotation; this script does
                // not move it afterwards.
                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
                StartCoroutine( CanAttack() );
        }
    }

    // ================================== [ ENEMY ATTACK COOLDOWN ] ==================================
    IEnumerator CanAttack()
    {
        // Attack is per enemy, so this 2.5 second cooldown holds back only the instance that fired.
        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }



    // ========================================================================================================
    //                                        DROP 
    // ========================================================================================================

    // ================================== [ RANDOMIZE DROP ] ==================================
    IEnumerator RandomizeDrop()
    {
        // Only a pass that sees i at 0 does anything. It sets i to 1 after one second, to 2 after
        // another, and back to 0 after two more, so one pass holds i at 2 for its last two
        // seconds. Because FixedUpdate starts one each step, several passes can be waiting at
        // once, and each writes i on its own timer.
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
        // The five bullet branches differ only in the damage method they call, and all are skipped
        // while EnemyKnockBack is true. The tags are distinct, so at most one branch runs per
        // contact.
        if( col.gameObject.tag == "Bullet" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            // CheckHP must come after the damage call so it sees the reduced health.
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            // Each hit starts its own fade, so with overlapping hits the sprite returns to full
            // opacity two seconds after the hit whose coroutine ends last.
            StartCoroutine( ChangeColorEnemy() );
        }
        
        if( col.gameObject.tag == "BulletB" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            StartCoroutine( ChangeColorEnemy() );
        }

        if( col.gameObject.tag == "BulletC" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            StartCoroutine( ChangeColorEnemy() );
        }

        if( col.gameObject.tag == "BulletD" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            StartCoroutine( ChangeColorEnemy() );
        }

        if( col.gameObject.tag == "BulletE" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            StartCoroutine( ChangeColorEnemy() );
        }
        
        
        
        // ================================== [ DAMAGE TO PLAYER ]
        if(col.gameObject.tag == "Player" && PlayerScript.OnHG == 0)
        {
            // Touching the player while PlayerScript.OnHG is 0 only sets PlayerScript.cgType to 1;
            // nothing is applied to the player directly here.
            PlayerScript.cgType = 1;
        }

    }

    // ================================== [ DROP ACTUAL HP ] ==================================
    public void DownHP()
    {
        // Levels below 5 fall through to the else and take the same 2 as levels 5 to 14. Example:
        // level 12 takes 2 per hit, level 17 takes 3, and level 20 or more takes 5.
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2f;
        }
        else if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP = actualHP - 3f;
        }
        else if( PlayerScript.PlayerLevel >= 20 )
        {
            actualHP = actualHP - 5f;
        }
        else
        {
            actualHP = actualHP - 2f;
        }
    }
     /// <summary>
     /// Uses the same level bands as DownHP with larger amounts: 3 below level 15, 5 from 15 to 19,
     /// and 6 from 20.
     /// </summary>
     public void DownHPb()
    {
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3f;
        }
        else if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP = actualHP - 5f;
        }
        else if( PlayerScript.PlayerLevel >= 20 )
        {
            actualHP = actualHP - 6f;
        }
        else
        {
            actualHP = actualHP - 3f;
        }
    }
     /// <summary>
     /// 7 below level 15 and 9 from level 15 up, since the 15–19 and 20+ branches subtract the same
     /// amount.
     /// </summary>
     public void DownHPc()
    {
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7f;
        }
        else if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP = actualHP - 9f;
        }
        else if( PlayerScript.PlayerLevel >= 20 )
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 7f;
        }
    }
     /// <summary>
     /// 7 below level 15, 9 from 15 to 19, and 10 from 20.
     /// </summary>
     public void DownHPd()
    {
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7f;
        }
        else if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP = actualHP - 9f;
        }
        else if( PlayerScript.PlayerLevel >= 20 )
        {
            actualHP = actualHP - 10;
        }
        else
        {
            actualHP = actualHP - 7f;
        }
    }
     /// <summary>
     /// The strongest table: 9 below level 15, 12 from 15 to 19, and 14 from 20. At level 20, 225
     /// HP falls in 17 hits, since 16 × 14 = 224 still leaves 1.
     /// </summary>
     public void DownHPe()
    {
        if( PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9f;
        }
        else if( PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP = actualHP - 12f;
        }
        else if( PlayerScript.PlayerLevel >= 20 )
        {
            actualHP = actualHP - 14;
        }
        else
        {
            actualHP = actualHP - 9f;
        }
    }

    // ================================== [ CHECK ACTUAL HP ] ==================================
    public void CheckHP()
    {
        enemyDefeated = false;

        // The defeat is delayed 0.1 seconds; later hits in that gap do not Invoke EnemyDefeat
        // again.
        if(actualHP <= 0)
        {
            if(!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            // Each non-lethal hit sets the clip and restarts it, so rapid hits cut off the
            // previous sound.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    // ================================== [ ENEMY DEFEATED ] ==================================
    public void EnemyDefeat()
    {
        // Destroy is carried out at the end of the frame, so the lines below still run and can
        // read EnDefPartic, i and SpawnOrbe.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb depends on where the RandomizeDrop cycle stands at the moment of defeat, so the
        // time of the kill decides the drop.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);  
        }   

        // Every defeat adds a flat 105 to PlayerScript.PlayerExp, whatever the player's level.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 105;
    }

    // ================================== [ OUT KNOCK BACK ] ==================================
    IEnumerator OutOfKnockBack()
    {
        // Each wait runs only if its flag is already true when reached. The second flag is checked
        // only after the first wait ends, and with both flags false the coroutine ends in the same
        // step.
        if ( EnemyOnKnockBack == true )
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if ( EnemyKnockBack == true )
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }

    // ================================== [ CHANGE COLOR ENEMY ] ==================================
    IEnumerator ChangeColorEnemy()
    {
        
        // Keeps the colour white but makes the sprite mostly transparent for two seconds to show
        // the hit.
        Color Changecolor = new Color (1f,1f,1f,0.29411766f);
        spriteRenderer.color = Changecolor;

        yield return new WaitForSeconds(2f);
        
        Color Originalcolor = new Color (1f,1f,1f,1f);
        spriteRenderer.color = Originalcolor;
        
    }



    //========================================================================================================	
    //  DRAW WIRE SPHERE FOR DETECTMEN ENEMY - IMPORTANTE																				
    //========================================================================================================

    
    void OnDrawGizmos()
    {
        // Drawn only in the editor; all three circles are centred on the enemy and share the green
        // colour.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
