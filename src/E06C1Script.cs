/*
 * Runs an enemy with a fixed maximum health. The damage it takes depends on the bullet tag that
 * hits it and on the player's level. Start fills actualHP from MaxHP and finds the Player object.
 * Each FixedUpdate steps the drop counter through RandomizeDrop and calls Attacking, which fires
 * on a cooldown. OnTriggerEnter2D maps the tags Bullet and BulletB to BulletE onto DownHP to
 * DownHPe. CheckHP then plays the hit sound or schedules one EnemyDefeat, which spawns particles,
 * maybe an orb, and adds experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E06C1Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;

    public float actualHP;
    /// <summary>
    /// 225 is a default that an Inspector value replaces; the hit counts below are worked from 225.
    /// </summary>
    public float MaxHP = 225;
    /// <summary>
    /// Drop counter cycled by RandomizeDrop; an orb drops when it is 2 at defeat.
    /// </summary>
    private int i;
    public float playerPos;
    /// <summary>
    /// faceLeft is static and shared by every instance; OnRange and Attack belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;


    void Start()
    {
        
        

        // A global physics setting: it stops collisions between every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        // Nothing in this class sets the knockback flags to true. The hit gates in
        // OnTriggerEnter2D stay open unless something else writes these public fields.
        EnemyKnockBack = false;
        

        
        Attack = false;

       
        

        
        player =  GameObject.FindGameObjectWithTag("Player").transform;

    }

    
    void FixedUpdate()
    {
        // Started on every physics step. Only runs that begin while i is 0 advance the counter;
        // the rest end at once.
        StartCoroutine(RandomizeDrop());
        Attacking();
    }

   
   
   
   
    
   
   private void Attacking()
   {
       // OnRange is not set in this class, so firing depends on whatever else writes
       // it; the cooldown is 2.5 s.
       if (OnRange && !Attack && PlayerScript.ToEvent == 0)
       {
           Attack = true;
           Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
           StartCoroutine(CanAttack());
       }
   }

   IEnumerator CanAttack()
   {
       yield return new WaitForSeconds(2.5f);
       Attack = false;
       
   }

   IEnumerator RandomizeDrop()
   {
       // One run holds i at 0 for 1 s, at 1 for 1 s and at 2 for 2 s, then resets it to 0.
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


   private void OnTriggerEnter2D(Collider2D col)
    {
        // Each tag has its own damage method. All five branches share the knockback gate,
        // particles at PointImpact, CheckHP after damage and the flash.
        if (col.tag == "Bullet" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }
        if (col.tag == "BulletB" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }
        if (col.tag == "BulletC" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }
        if (col.tag == "BulletD" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }
        if (col.tag == "BulletE" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }

        // Touching the player while PlayerScript.OnHG is 0 sets PlayerScript.cgType to 1; the
        // enemy itself takes no damage from this.
        if(col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            
            PlayerScript.cgType = 1;
            
        }

    }

    public void DownHP()
    {
        // The level bands are checked in the order 5–14, 15–19 and 20 up, with else catching
        // levels below 5. Bullet removes 2, 2, 3 or 5, from lowest band to highest, so at level 20
        // it takes 225 / 5 = 45 hits.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15 )       
        {
            actualHP -=  2;
        }

        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP -= 3;
        }

        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }
        



        else
        {
            actualHP -= 2;
        }
            
    }


    /// <summary>
    /// BulletB removes 3 below level 15, 5 for 15–19 and 6 from 20. At level 20, 225 / 6 = 37.5, so
    /// 38 hits.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15 )       
        {
            actualHP -=  3;
        }

        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP -= 5;
        }

        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;
        }
        



        else
        {
            actualHP -= 3;
        }
            
    }

    /// <summary>
    /// BulletC removes 7 below level 15 and 9 from 15 up; the two top bands are equal.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15 )       
        {
            actualHP -=  7;
        }

        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP -= 9;
        }

        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        



        else
        {
            actualHP -= 7;
        }
            
    }

    /// <summary>
    /// BulletD removes 7 below level 15, 9 for 15–19 and 10 from 20. Level 3 falls to else and
    /// loses 7, so 33 hits from 225.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15 )       
        {
            actualHP -=  7;
        }

        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP -= 9;
        }

        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10;
        }
        



        else
        {
            actualHP -= 7;
        }
            
    }

    /// <summary>
    /// BulletE removes the most: 9, 12 or 14. At level 20, 225 / 14 ≈ 16.1, so 17 hits.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15 )       
        {
            actualHP -=  9;
        }

        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
        {
            actualHP -= 12;
        }

        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 14;
        }
        



        else
        {
            actualHP -= 9;
        }
            
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
            // IsInvoking stops a second hit during the 0.1 s delay from queuing EnemyDefeat again,
            // so drops and experience are granted once.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and the experience award
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // A flat reward, unlike the level-based damage tables.
        PlayerScript.PlayerExp += 105;

    }

    IEnumerator OutOfKnockBack()
    {
        // Each flag is cleared only if it is true when checked. EnemyOnKnockBack clears after 0.5
        // s, then EnemyKnockBack after 1.5 s more.
        if(EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
        
        

    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite drops to about 29 % alpha for 2 s, then returns to opaque white. Each hit
        // runs its own timer.
        Color myColor = new Color (1, 1, 1, 0.29411766f);
        spriteRenderer.color = myColor;
        yield return new WaitForSeconds(2);
        Color myColor2 = new Color (1, 1, 1, 1);
        spriteRenderer.color = myColor2;



    }
    
   
   private void OnDrawGizmos()
   {
       // Draws the vision, close and attack ranges in the editor; rangeShoot and rangePersecution
       // are not drawn.
       Gizmos.color = Color.green;
       Gizmos.DrawWireSphere(transform.position, rangeVision);
       Gizmos.DrawWireSphere(transform.position, rangeClose);
       Gizmos.DrawWireSphere(transform.position, rangeAttack);
   }





}
