/*
 * Drives a ranged enemy with fixed health (175 HP). It chases toward a point one unit left of the
 * player and fires a single projectile on a three-second cooldown. FixedUpdate measures distance,
 * moves, sets facing, settles the E014CMove animator flag and calls Attacking. OnTriggerEnter2D
 * sends each bullet tag to its own level-tiered DownHP variant and then to CheckHP, which
 * schedules EnemyDefeat at most once. RandomizeDrop cycles the counter i; a defeat while i is 2
 * drops an orb, and every defeat awards 95 PlayerExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class E014C1Script : MonoBehaviour
{
    private Transform player;
   public SpriteRenderer spriteRenderer;
   public Animator animator;
   public Rigidbody2D rb2D;
   public Collider2D colaider;
   

   public float enemySpeed = 2f;
  

   /// <summary>
   /// Starting health, not scaled by level. At level 20, for example, BulletE removes 14, so 13
   /// hits are needed (12 × 14 = 168, leaving 7).
   /// </summary>
   public float MaxHP = 175;
   public float actualHP;

   /// <summary>
   /// Phase counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat spawns the orb only while it is 2.
   /// </summary>
   private int i = 0;
   public float rangeVision = 5;
   public float rangeClose = 1f;
   public float playerPos;
   public float rangeShoot = 1f;
   public float rangeAttack = 2.5f;
   public float rangePersecution = 3.5f;
   
   /// <summary>
   /// faceLeft and enemyDefeated are static, shared across all E014C1Script instances.
   /// </summary>
   public static bool faceLeft;
   public bool OnRange;
   public bool Attack;
   public static bool enemyDefeated;
   public bool EnemyOnKnockBack;
   public bool EnemyKnockBack;
   public bool CanMove = true;

   public Transform EnDefPartic;
   public Transform PointImpact;
   public Transform SpawnOrbe;
   public Transform ProjectilSpawn;
  
   public GameObject EnemyDefeatParticlesPrefab;
   public GameObject HitParticlesPrefab;
   public GameObject OrbePrefab;
   public GameObject ProjectilPrefab;

   public AudioSource audioSource;
   public AudioClip soundDamage;

   /// <summary>
   /// EnemyPos is a reference position recorded in Start and again at each attack. EnemyPosMove is
   /// the position captured at the end of each FixedUpdate and compared with EnemyPos early in the
   /// next one.
   /// </summary>
   public Vector2 EnemyPos;
   public Vector2 EnemyPosMove;

    /// <summary>
    /// Takes the value 0 or 1. It becomes 1 once EnemyPosMove differs from EnemyPos and returns to
    /// 0 when an attack starts. EnemyOnMovefloat copies it at the end of each step.
    /// </summary>
    public float EnemyOnMove;
   
   public float EnemyOnMovefloat;

    
    void Start()
    {
        Physics2D.IgnoreLayerCollision(9,10, true);
  
        
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D> ();

        transform.position = new Vector2 (transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag ("Player").transform;

          EnemyPos = new Vector2 (transform.position.x, transform.position.y);

          // EnemyOnMove belongs to each enemy, so this resets it for this enemy only.
          EnemyOnMove = 0;


    }

   
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position,rb2D.position);

        if(EnemyOnKnockBack==true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack==false)
        {
            enemySpeed = 2;
        }

        // The chase below uses the speed set here: 0 inside rangeClose, otherwise 2.
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
           enemySpeed = 2;
        }

        // CanMove is false only for the first 0.5 s of an attack, so the enemy resumes chasing
        // during the rest of the cooldown. The target sits at player x − 1 whichever side the
        // enemy approaches from.
        if(playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove==true)
        {
           
           Vector2 EnemyPersecution = new Vector2(player.position.x-1, player.position.y);
           Vector2 storePosition = Vector2.MoveTowards(rb2D.position,EnemyPersecution,enemySpeed * Time.deltaTime);
           rb2D.MovePosition(storePosition);

        }
    

        // The third branch is reached only when the player is inside rangeAttack while an event is
        // active. In that case it also stops the move animation.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0 )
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
            animator.SetBool("E014CMove", false);

        }
        

        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
        }

        // EnemyPosMove holds the previous step's position, so any move since the last attack sets
        // the flag.
        if (EnemyPosMove != EnemyPos)
        {
             EnemyOnMove = 1;
        }

        if(EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }

        // Exactly one of these two branches runs, so the value set from EnemyOnMove is replaced
        // every step. With the two range checks below, E014CMove ends true only when CanMove is
        // true and rangeClose < playerPos < rangeVision, unless Attacking clears it later in the
        // step.
        if(CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }

        if(CanMove == false)
        {
             animator.SetBool("E014CMove", false);

        }

        if(playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }
        

        StartCoroutine(RandomizeDrop());
        Attacking();

         // Captured after movement so the next step can tell whether the enemy has moved away from
         // EnemyPos.
         EnemyPosMove = new Vector2 (transform.position.x, transform.position.y);
         EnemyOnMovefloat = EnemyOnMove;

 
    }

    
    void Attacking()
    {
        // Stops the move animation and re-anchors EnemyPos at the firing spot, so EnemyOnMove only
        // turns on again after the enemy leaves that spot.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0 ;
             animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, which limits this enemy to one
    /// shot every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

      /// <summary>
      /// One full pass takes 4 s: i becomes 1 after 1 s, 2 after another 1 s, and 0 after 2 more. A
      /// call made while i is not 0 ends at once.
      /// </summary>
      IEnumerator RandomizeDrop()
    {
         if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;

            if(i == 1)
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

    /// <summary>
    /// Each bullet tag has its own damage method, and every block applies the same particles,
    /// CheckHP, knockback and flash. Each block is skipped while EnemyKnockBack is true.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) 
    {

        if(col.tag == "Bullet" && EnemyKnockBack == false)
        {
           Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
           DownHP();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());
           
        }

        if (col.tag == "BulletB" && EnemyKnockBack == false)
        {

           Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
           DownHPb();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletC" && EnemyKnockBack == false)
        {

           Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
           DownHPc();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletD" && EnemyKnockBack == false)
        {

           Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

           DownHPd();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletE" && EnemyKnockBack == false)
        {

           Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
           DownHPe();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());

        }
        // Player contact sets PlayerScript.cgType to 1, but only while PlayerScript.OnHG is 0.
        if(col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }

    /// <summary>
    /// Damage from Bullet: 1 below level 15, 2 for levels 15 to 19, 3 from level 20. Levels below 5
    /// fall into the else branch with the same value as levels 5 to 14.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <15)
        {
            actualHP = actualHP -1;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        }
        else
        {
            actualHP = actualHP - 1;
        }
    
    }

    /// <summary>
    /// Damage from BulletB: 2 below level 15, 3 for levels 15 to 19, 5 from level 20.
    /// </summary>
    public void DownHPb()
    {
         if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <15)
        {
            actualHP = actualHP - 2;
        }

        else if(PlayerScript.PlayerLevel >= 15  && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5;
        }
        else
        {
            actualHP = actualHP - 2;
        }
    }

    /// <summary>
    /// Damage from BulletC: 3 below level 15, 5 for levels 15 to 19, 6 from level 20.
    /// </summary>
    public void DownHPc()
    {
         if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <15)
        {
            actualHP = actualHP - 3;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 6;
        }
        else
        {
            actualHP = actualHP - 3;
        }
    }

    /// <summary>
    /// Damage from BulletD: 5 below level 15, 7 for levels 15 to 19, 9 from level 20.
    /// </summary>
    public void DownHPd()
    {
         if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <15)
        {
            actualHP = actualHP - 5;
        }

        else if(PlayerScript.PlayerLevel >= 15  && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 7;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 5;
        }
    }

    /// <summary>
    /// Damage from BulletE: 9 below level 15, 11 for levels 15 to 19, 14 from level 20.
    /// </summary>
    public void DownHPe()
    {
         if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <15)
        {
            actualHP = actualHP - 9;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 11;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 14;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }

    /// <summary>
    /// The IsInvoking check stops several hits landing within the 0.1 s delay from scheduling
    /// EnemyDefeat more than once, which would repeat the particles, the orb and the 95 PlayerExp.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            if(!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat",0.1f);
        }

        else
        {
        audioSource.clip = soundDamage;
        audioSource.Play();
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the particle and orb spawns after it still
    /// run.
    /// </summary>
    public void EnemyDefeat()
    {
       Destroy(gameObject);
       Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

       if(i == 2)
       {
          Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

       }


         PlayerScript.PlayerExp = PlayerScript.PlayerExp + 95;

       
   }

    /// <summary>
    /// Each flag is waited on and cleared only if it is already true when the coroutine starts; a
    /// false flag is skipped with no wait. With both true, EnemyOnKnockBack clears at 0.2 s and
    /// EnemyKnockBack at 1.7 s.
    /// </summary>
    IEnumerator OutOfKnockBack()
   {

       if(EnemyOnKnockBack == true)
       {
        yield return new WaitForSeconds(0.2f);
        EnemyOnKnockBack = false;
       }

       if(EnemyKnockBack == true)
       {
        yield return new WaitForSeconds(1.5f);
         EnemyKnockBack = false;
       }

   }

   /// <summary>
   /// Shows the sprite translucent for 2 s and then restores it to opaque white. Overlapping hits
   /// start separate coroutines, and each restores the color at its own 2 s mark.
   /// </summary>
   IEnumerator ChangeColorEnemy()
    {
        Color changeColor = new Color (1 ,1 ,1 ,0.29411766f);
        spriteRenderer.color = changeColor;
        yield return new WaitForSeconds(2);

        Color changeColor2 = new Color (1 ,1 ,1 ,1);
        spriteRenderer.color = changeColor2;
    }


    /// <summary>
    /// Draws all five range radii in the editor Scene view for tuning.
    /// </summary>
    private void OnDrawGizmos() 
    {
      Gizmos.color = Color.green;
      Gizmos.DrawWireSphere(transform.position,rangeVision);
      Gizmos.DrawWireSphere(transform.position,rangeShoot);
      Gizmos.DrawWireSphere(transform.position,rangeClose);
      Gizmos.DrawWireSphere(transform.position,rangeAttack);
      Gizmos.DrawWireSphere(transform.position,rangePersecution);
    }
}
