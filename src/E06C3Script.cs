/*
 * Runs one stationary shooting enemy that fires while OnRange is set, takes level-scaled damage
 * from five bullet tags, and is removed with an experience reward when health runs out. Start
 * fills actualHP from MaxHP and finds the player, and each physics step restarts the drop-timer
 * coroutine and tries an attack. A shot spawns a projectile and holds the Attack lock for 2.5
 * seconds. A bullet contact picks its damage method by tag, then CheckHP either plays the hurt
 * sound or schedules EnemyDefeat, which drops an orb when the timer counter i is 2 and adds 105
 * PlayerExp. Its static fields are shared only among instances of this class, separately from
 * E06C2Script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E06C3Script : MonoBehaviour
{
    // ================================== [ MAX HP  ENEMY ] ==================================
    public float MaxHP = 225f;
    
    // ================================== [ DETECMEN  ENEMY ] ==================================
    public float rangeVision = 5f;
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
    /// Fields such as Attack and OnRange belong to each E06C3 instance in the scene and
    /// are separate from the ones in E06C2Script.
    /// </summary>
    public bool Attack;
    /// <summary>
    /// Health left; it can go below zero on the killing hit, because the damage methods never clamp
    /// it.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// One value for all instances of this class, set back to false by Start and by every CheckHP.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    /// <summary>
    /// While true, all bullet damage is ignored; OutOfKnockBack only counts it down if it is
    /// already true.
    /// </summary>
    public bool EnemyKnockBack;
    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; an orb drops only if it is 2 at
    /// defeat.
    /// </summary>
    private int i;


    // ================================== [ POINTS SPAWN ] ==================================
    public Transform EnDefPartic;
    /// <summary>
    /// Hit particles for every bullet tag spawn at this fixed point.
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
    /// Heard only on non-lethal hits; CheckHP skips it when health reaches zero.
    /// </summary>
    public AudioClip soundDamage;


    // ========================================================================================================
    //                                          START && FIXED UPDATE
    // ========================================================================================================

    // Start is called before the first frame update
    void Start()
    {
        // Disables collisions between physics layers 9 and 10 globally, and the setting remains
        // after the enemy is destroyed.
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        // Passing through Vector2 resets z to 0 while x and y stay.
        this.transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        // Start throws if no object tagged "Player" exists, because FindGameObjectWithTag returns
        // null and .transform is read from it.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // Started again every physics step; passes that find i other than 0 finish immediately.
        StartCoroutine( RandomizeDrop() );

        Attacking();
    }



    // ========================================================================================================
    //                                        ENEMY ATTACK
    // ========================================================================================================

    // ================================== [ ENEMY ATTACK ] ==================================
    void Attacking()
    {
        // OnRange is not written anywhere in this class, so shooting depends on whatever sets it
        // from outside, along with the cooldown and PlayerScript.ToEvent being 0.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0 )
        {
                // Taking the lock before the spawn keeps later steps from firing again until
                // CanAttack releases it.
                Attack = true;

                // Spawned at ProjectilSpawn with its rotation; this script does not control it
                // after that.
                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
                StartCoroutine( CanAttack() );
        }
    }

    // ================================== [ ENEMY ATTACK COOLDOWN ] ==================================
    IEnumerator CanAttack()
    {
        // The cooldown writes this enemy's Attack flag, so only this instance waits.
        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }




    // ========================================================================================================
    //                                        DROP 
    // ========================================================================================================

    // ================================== [ RANDOMIZE DROP ] ==================================
    IEnumerator RandomizeDrop()
    {
        // A pass runs only when i is 0: after 1 s i becomes 1, after another 1 s it becomes 2, and
        // after 2 s more it returns to 0. With one pass started per step, several can wait at once
        // and their writes to i interleave.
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
        // All five tag branches share the same steps and the EnemyKnockBack guard; only the damage
        // call changes. Distinct tags mean one branch at most per contact.
        if( col.gameObject.tag == "Bullet" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            // Comes after the damage call so the health check sees the new value.
            CheckHP();
            StartCoroutine( OutOfKnockBack() );
            // A fresh two-second fade starts per hit, and opacity returns when the coroutine that
            // finishes last ends.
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
            // Player contact while PlayerScript.OnHG is 0 sets PlayerScript.cgType to 1 and
            // nothing else here.
            PlayerScript.cgType = 1;
        }

    }

    // ================================== [ DROP ACTUAL HP ] ==================================
    public void DownHP()
    {
        // Below level 5 the else branch applies the same 2 as levels 5 to 14. Example: level 8
        // takes 2 per hit, level 16 takes 3, and level 25 takes 5.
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
     /// 3 below level 15, 5 from 15 to 19, and 6 from level 20.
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
     /// The 15–19 and 20+ branches both take 9, so the result is 7 below level 15 and 9 above it.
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
     /// 7 below level 15, 9 from 15 to 19, and 10 from level 20.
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
     /// Largest damage: 9 below level 15, 12 from 15 to 19, and 14 from 20. At level 16, 225 HP
     /// needs 19 hits, since 18 × 12 = 216 leaves 9.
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

        // The defeat is delayed 0.1 seconds, and extra hits in between do not Invoke
        // EnemyDefeat again before the object is destroyed.
        if(actualHP <= 0)
        {
            if(!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            // Replacing the clip and calling Play restarts the sound, so close hits cut each other
            // off.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    // ================================== [ ENEMY DEFEATED ] ==================================
    public void EnemyDefeat()
    {
        // The object is only removed at the end of the frame, so the particles, orb and reward
        // below are still created.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The drop rests on the RandomizeDrop timer state at the moment of defeat, not on a random
        // roll.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);  
        }   

        // A fixed 105 PlayerExp per defeat, independent of player level.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 105;
    }

    // ================================== [ OUT KNOCK BACK ] ==================================
    IEnumerator OutOfKnockBack()
    {
        // Each wait is entered only if its flag is true on arrival; the second flag is tested
        // after the first wait, and with both false nothing is delayed.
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
        
        // Fades the sprite to mostly transparent white for two seconds as hit feedback.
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
        // Gizmos appear only in the editor; the three circles share the enemy's centre and green
        // colour.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
