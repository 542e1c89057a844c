/*
 * Runs a ranged enemy whose maximum health and damage per hit both scale with the player's level.
 * Start sizes MaxHP through EnemyMaxHP and finds the object tagged Player. Each FixedUpdate then
 * measures the distance to the player, may fire a projectile, steps the drop counter, keeps the
 * health bar in place and rolls a drop index. Gatling bullet triggers lower actualHP through
 * DownHP, and CheckHP schedules EnemyDefeat. EnemyDefeat reads the counter and the roll to pick
 * drops, then pays experience into PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06C10V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2; EnemyDefeat spawns an orb when it is 2 at the
    /// moment of defeat.
    /// </summary>
    private int i;
    public float DropRecovery;
    /// <summary>
    /// Only this array's length is read: FixedUpdate draws an index below it into test.
    /// </summary>
    public float[] RandomDrop;


    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this class shares one value; OnRange and Attack
    /// belong to each enemy, so a shot changes them for that enemy only.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;
    public float MaxHP;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Rate for the health bar's MoveTowards. Multiplied by the step time, it exceeds the 0 to 1
    /// fill range unless the step is under 0.01 s, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;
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
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;


    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Health one gatling hit removes. EnemyMaxHP sets it once from the level, and it is not
    /// recomputed if the level changes later.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction, actualHP over MaxHP, that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Latest drop roll, stored as a float; EnemyDefeat compares it to 1.
    /// </summary>
    public float test;

    

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is copied from MaxHP and before the first RefreshHP,
        // or the ratio would divide by a MaxHP not yet computed.
        EnemyMaxHP();
        
        // This is a global physics setting: it stops collisions between all objects on layers 9
        // and 10, not just this enemy.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;


       
        

        
        Attack = false;


       

     

        
        // Throws if no object carries the Player tag, because .transform is read from the result;
        // FixedUpdate needs player set.
        player =  GameObject.FindGameObjectWithTag("Player").transform;

    }

    
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires when the player is within rangeAttack, no cooldown is running,
        // PlayerScript.ToEvent is 0 and the player is to the left; a player on the right is not
        // shot at, however close.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }
        
        
            // faceLeft keeps its value when the x positions are equal. Because it is static, the
            // last enemy to run this step sets it for all.
            if (player.position.x < transform.position.x)
            {
                faceLeft = true;
            }

            else if (player.position.x > transform.position.x)
            {
                faceLeft = false;
            }

        // Started here and again below on every physics step. Runs that begin while i is not 0 end
        // at once, so only runs started at 0 advance the counter.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);


        StartCoroutine(RandomizeDrop());
        
        
        // The int overload of Random.Range excludes its maximum, so with n entries test takes 0 to
        // n−1 and is 1 with chance 1 in n; with fewer than 2 entries it is never 1.
        int test2 = Random.Range(0,RandomDrop.Length);
        test = test2;
      

        
    }

    
    

   private void Attacking()
   {
       // Attack is set first so the FixedUpdate check blocks further shots until CanAttack clears
       // it 2 s later.
       Attack = true;
       Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
       StartCoroutine(CanAttack());
   }

   IEnumerator CanAttack()
   {
       yield return new WaitForSeconds(2f);
       Attack = false;
       
   }

   IEnumerator RandomizeDrop()
   {
       // One run holds i at 0 for 1 s, at 1 for 1 s and at 2 for 2 s, then returns it to 0. Each
       // nested check passes because it tests the value just assigned.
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
        // EnemyOnKnockBack stays true for 0.1 s after a hit, so gatling hits in that window are
        // ignored. The particles spawn at the bullet.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
            
            
            


        }

        if(col.tag == "Player" )
        {

            if (PlayerScript.OnHG == 1)
            {
                
            }
            
        }

    }

    public void DownHP()
    {
        // Example at level 10: PLDamage is 19.5 and MaxHP is 362. Since 362 / 19.5 ≈ 18.6, the
        // 19th hit takes actualHP to 0 or below.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

        

            
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // Defeat is delayed 0.1 s by Invoke; the hit sound plays only when the enemy survives.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

        
        
            
            
       
        
    }
     
     private void EnemyHPController()
    {
         if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState ,Time.deltaTime * speed);
        }

        // Clamps actualHP to 0 through MaxHP once per step. This happens after DownHP has already
        // passed the unclamped ratio to the bar.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }

    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb spawns if the counter is 2, and a recovery drop if the last roll was 1; one
        // defeat can give both.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // From level 25 up the reward is 25 exp and 29 points; below that it is 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
               
        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }

        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }




    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is 2 × level − 0.5. At level 1 it is 1.5, and the first band gives MaxHP (1.5 +
        // 0.5) × 25 + 2 = 52, or 35 hits. At level 25 it is 49.5, giving MaxHP 50 × 12 + 2 = 602,
        // or 13 hits.
        PLDamage = (0.5f + PLD * 2) - 1;

        // The bands are contiguous, so each level matches exactly one. The multiplier falls from
        // 25 to 12 as the level rises.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 25 +2f;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 20 +2f;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 18 +2f;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 15 +2f;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 14 +2f;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 12 +2f;
        }
    }
   
    IEnumerator OutOfKnockBack()
    {
        
        // Both flags rise together. EnemyOnKnockBack, the hit gate, drops after 0.1 s, and
        // EnemyKnockBack drops 0.2 s after that.
        EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);

           
       
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
            EnemyKnockBack = false;
        
        

    }

    IEnumerator ChangeColorEnemy()
    {
        // The flash lasts 0.2 s: first a tint with reduced blue, then white at about 70 % alpha,
        // then opaque white.
        Color myColor = new Color (1, 1, 0.6666667f, 1);
        spriteRenderer.color = myColor;
        yield return new WaitForSeconds(0.1f);
        Color myColor2 = new Color (1, 1, 1, 0.7058824f);
        spriteRenderer.color = myColor2;
        yield return new WaitForSeconds(0.1f);
        Color myColor3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = myColor3;

    }
    
   
   private void OnDrawGizmos()
   {
       // Editor view of the three ranges. Only rangeAttack among them is read during play.
       Gizmos.color = Color.green;
       Gizmos.DrawWireSphere(transform.position, rangeVision);
       Gizmos.DrawWireSphere(transform.position, rangeClose);
       Gizmos.DrawWireSphere(transform.position, rangeAttack);
   }
}
