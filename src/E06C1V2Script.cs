/*
 * Runs a ranged enemy whose maximum health and damage per hit scale with the player's level. Start
 * computes MaxHP through EnemyMaxHP, fills the health bar and locates the Player object.
 * FixedUpdate measures the distance to the player and may fire a shot on a 2 s cooldown. It also
 * advances the drop counter, keeps the bar and its canvas updated and rolls a drop index. Gatling
 * hits feed DownHP and CheckHP, and EnemyDefeat turns the counter and roll into drops and pays
 * experience into PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06C1V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    
    /// <summary>
    /// Cycled through 0, 1 and 2 by RandomizeDrop; an orb spawns in EnemyDefeat when it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    /// <summary>
    /// Only the length of this array matters; it bounds the index drawn into test.
    /// </summary>
    public float[] RandomDrop;


    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance shares one value; OnRange and Attack are per instance.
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
    /// Rate for MoveTowards on the bar. Times the step time, it is 1 or more unless the step is
    /// under 0.01 s, so the bar jumps to its target in one step.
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
    /// Health removed per gatling hit. EnemyMaxHP sets it once in Start, so later level changes do
    /// not affect it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the bar moves toward, set by RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Last drop roll, held as a float and compared to 1 at defeat.
    /// </summary>
    public float test;

    

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP copies MaxHP and before RefreshHP divides by it.
        EnemyMaxHP();
        
        // Global physics setting that applies to every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;


       
        

        
        Attack = false;


       

     

        
        // Throws if nothing is tagged Player, since .transform is read from the result.
        player =  GameObject.FindGameObjectWithTag("Player").transform;

    }

    
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Shoots only when the player is closer than rangeAttack, no cooldown runs,
        // PlayerScript.ToEvent is 0 and the player is to the left.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }
        
        
            // faceLeft is left as it was when the x positions are equal. Being static, it takes
            // the value of whichever enemy ran last.
            if (player.position.x < transform.position.x)
            {
                faceLeft = true;
            }

            else if (player.position.x > transform.position.x)
            {
                faceLeft = false;
            }

        // Started twice each physics step. A run that starts while i is not 0 ends immediately.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);


        StartCoroutine(RandomizeDrop());
        
        
        // The int Random.Range never returns its maximum, so n entries give 0 to n−1; test is 1
        // with chance 1 in n, and never when there are fewer than 2 entries.
        int test2 = Random.Range(0,RandomDrop.Length);
        test = test2;
      

        
    }

    
    

   private void Attacking()
   {
       // Setting Attack first blocks the FixedUpdate check until CanAttack resets it after 2 s.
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
       // One run keeps i at 0 for 1 s, 1 for 1 s and 2 for 2 s before resetting it. Each nested
       // test passes because it checks the value just set.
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
        // Hits are ignored for 0.1 s after each accepted hit while EnemyOnKnockBack is true.
        // Particles appear where the bullet is.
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
        // At level 5, PLDamage is 9.5 and MaxHP is (9.5 + 0.5) × 20 + 2 = 202, so 202 / 9.5 ≈ 21.3
        // and the 22nd hit defeats the enemy.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

        

            
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // EnemyDefeat runs 0.1 s later through Invoke; a surviving enemy plays the damage sound
        // instead.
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

        // Clamps actualHP after the bar's ratio was already taken in DownHP, so that ratio can be
        // below 0.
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
        // Destroy is deferred to frame end, so everything after it in this method still runs.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb depends on the counter and the recovery drop on the last roll; both can spawn.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // At level 25 and up the reward is 25 exp and 29 points; below 25 it is 18 and 15.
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
        // PLDamage is 2 × level − 0.5. At level 15 it is 29.5, and the 15–19 band gives MaxHP 30 ×
        // 15 + 2 = 452, or 16 hits.
        PLDamage = (0.5f + PLD * 2) - 1;

        // The bands are contiguous and each level matches one; the multiplier drops from 25 to 12.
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
        
        // EnemyOnKnockBack gates hits and clears after 0.1 s; EnemyKnockBack stays set 0.2 s
        // longer.
        EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);

           
       
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
            EnemyKnockBack = false;
        
        

    }

    IEnumerator ChangeColorEnemy()
    {
        // A 0.2 s flash: a tint with reduced blue, then about 70 % alpha, then opaque white.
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
       // Shows the three ranges in the editor; rangeAttack is the only one read during play.
       Gizmos.color = Color.green;
       Gizmos.DrawWireSphere(transform.position, rangeVision);
       Gizmos.DrawWireSphere(transform.position, rangeClose);
       Gizmos.DrawWireSphere(transform.position, rangeAttack);
   }
}
