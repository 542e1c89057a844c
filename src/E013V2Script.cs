/*
 * Drives one ranged enemy whose toughness scales with the player's level. Start derives per-hit
 * damage and maximum HP from PlayerScript.PlayerLevel. FixedUpdate chases the player, turns to
 * face them, eases the HP bar and fires two-shot volleys on a three-second cooldown. Hits arrive
 * through OnTriggerEnter2D, which chains DownHP, CheckHP and the knockback and flash coroutines,
 * and CheckHP schedules EnemyDefeat once HP reaches zero. A looping counter i, advanced by
 * RandomizeDrop, decides whether the defeat also spawns an orb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E013V2Script : MonoBehaviour
{
   private Transform player;
   public SpriteRenderer spriteRenderer;
   public Animator animator;
   public Rigidbody2D rb2D;
   public Collider2D colaider;
   

   public float enemySpeed = 3.5f;
   private float inicialSpeed = 2f;
   public float actualHP;
   /// <summary>
   /// Easing rate for the HP bar. With the default 0.02 s fixed step, the fill can move up to 2 per
   /// step, which is more than its whole 0 to 1 range, so the bar reaches its target in a single
   /// step.
   /// </summary>
   private float speed = 100f;
   public float MaxHP;
   /// <summary>
   /// Phase counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat drops an orb only while it is 2.
   /// </summary>
   private int i = 0;
   public float DropRecovery;
   public float[] RandomDrop;
   public float rangeVision = 6f;
   public float rangeClose = 1f;
   public float playerPos;
   public float rangeShoot = 1f;
   public float rangeAttack = 2.5f;
   public float rangePersecution = 5f;

   /// <summary>
   /// faceLeft and enemyDefeated are static, so every E013V2Script instance shares them; the other
   /// flags belong to each enemy, so one enemy's attack or knockback does not stall the others.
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
   public Transform SpawnDropRecovery;
  
   public GameObject EnemyDefeatParticlesPrefab;
   public GameObject HitParticlesPrefab;
   public GameObject OrbePrefab;
   public GameObject ProjectilPrefab;
   public GameObject DropRecoveryPrefab;

   public AudioSource audioSource;
   public AudioClip soundDamage;
   
   Transform colPos;

   public float PLD;
   /// <summary>
   /// Damage taken per hit, set in EnemyMaxHP from the player's level when the enemy starts; it is
   /// not recomputed later.
   /// </summary>
   public float PLDamage;

   public Image EnemyHPBarr;
   public Text EnemyMaxHPtext;

   /// <summary>
   /// Target fill ratio (actualHP / MaxHP) that EnemyHPController eases EnemyHPBarr toward;
   /// RefreshHP is the only writer after Start.
   /// </summary>
   private float actualState;

   public Transform CanvasPos;
   public GameObject CanvasE;

   public Transform ZonePointA;
   public Transform ZonePointB;

   /// <summary>
   /// Distances from the player to ZonePointA and ZonePointB, refreshed every step and compared
   /// with playerPos to set NextAttack.
   /// </summary>
   public float OnRangeA;
   public float OnRangeB;

   public bool NextAttack = false;
  
    void Start()
    {
        // IgnoreLayerCollision is a project-wide Physics2D setting, so it affects every object on
        // layers 9 and 10, not just this enemy.
        Physics2D.IgnoreLayerCollision(9,10, true);
  
        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP is set, because it produces MaxHP and PLDamage.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D> ();

        transform.position = new Vector2 (transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag ("Player").transform;

        // actualHP equals MaxHP here, so the bar is shown full and the easing target becomes 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

   
    void FixedUpdate()
    {
       animator.SetBool("Move", true);
       EnemyMaxHPtext.text = MaxHP.ToString();

       EnemyHPController();

       // Keeps the HP canvas one unit above CanvasPos as the enemy moves.
       CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y+1);

        playerPos = Vector2.Distance(player.position,rb2D.position);

        // Knockback zeroes the speed used by the chase below, freezing the enemy for the 0.1 s
        // that OutOfKnockBack holds EnemyOnKnockBack.
        if(EnemyOnKnockBack==true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack==false)
        {
            enemySpeed = 3;
        }

        // The chase is blocked while Attack is true, so after each volley the enemy holds position
        // for the full 3 s of CanAttack.
        if(playerPos <= rangePersecution && EnemyOnKnockBack==false && Attack == false && PlayerScript.ToEvent == 0)
        {
           Vector2 EnemyPersecution = new Vector2(player.position.x, player.position.y);
           Vector2 storePosition = Vector2.MoveTowards(rb2D.position,EnemyPersecution,enemySpeed * Time.deltaTime);
           rb2D.MovePosition(storePosition);

        }


        if(playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
           enemySpeed = 2.5f;
        }

        // The third branch is reached only when the player is inside rangeAttack while an event is
        // active (ToEvent not 0).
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
            OnRange=false;
        }

        // The canvas x scale flips with opposite sign to the body, keeping the HP bar facing the
        // same way. When both x positions are equal, neither branch runs and the previous facing
        // stays.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
        }

        Attacking();

        // A call made while i is not 0 ends at once, so only calls made while i is 0 drive the
        // cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

        OnRangeA = Vector2.Distance(player.position,ZonePointA.position);
        OnRangeB = Vector2.Distance(player.position,ZonePointB.position);

        // NextAttack is true when playerPos lies strictly between OnRangeA and OnRangeB, and false
        // when it is outside them. If playerPos equals one of the bounds, it keeps last step's
        // value.
        if(playerPos > OnRangeA && playerPos < OnRangeB )
        {
            NextAttack = true;
        }

        if(playerPos < OnRangeA && playerPos > OnRangeB )
        {
            NextAttack = false;
        }
        if (playerPos < OnRangeA)
        {
            NextAttack = false;
        }
        if(playerPos > OnRangeB)
        {
            NextAttack = false;
        }
        

    }

    void Attacking()
    {
        // Sets Attack and CanMove before spawning, so the next FixedUpdate cannot start a second
        // volley. The volley is one projectile now and one 0.5 s later.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil requires
            // changing this string too.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Releases CanMove after 0.5 s and Attack after 3 s in total, which sets the volley cooldown.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

      /// <summary>
      /// One full pass takes 4 s: i becomes 1 after 1 s, 2 after another 1 s, and returns to 0
      /// after 2 more. i is therefore 2 for the last 2 s of each pass.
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


    private void OnTriggerEnter2D(Collider2D col) 
    {

        // EnemyKnockBack stays true for 0.3 s after a hit, so further gatling bullets within that
        // window are ignored.
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
           colPos = col.transform;
          
           Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
           DownHP();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());
           
        }
    }

    /// <summary>
    /// Subtracts the level-based PLDamage and passes the new ratio to the bar. For example, 91 HP
    /// minus 5.5 gives 85.5, a target of about 0.94.
    /// </summary>
    public void DownHP()
    {
    actualHP = actualHP - PLDamage;
    RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Once HP is at or below zero, the defeat is delayed 0.1 s through Invoke; otherwise the
    /// damage sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat",0.1f);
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

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // HP is clamped to the range 0 to MaxHP only here, after DownHP has already passed its
        // unclamped ratio to the bar.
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
   /// Destroy takes effect at the end of the frame, so the Instantiate calls after it still run and
   /// can read the spawn transforms. The reward adds 15 LevelExp and 12 LevelPoints.
   /// </summary>
   public void EnemyDefeat()
   {
       Destroy(gameObject);
       Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

       if(i == 2)
       {
          Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

       }

       // DropRecovery is a public value that nothing in this class sets, so the recovery drop
       // depends on what is assigned in the inspector.
       if(DropRecovery == 1)
       {
           Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
       }

       
       

       PlayerScript.LevelExp = PlayerScript.LevelExp + 15;
       PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;

   
   }

   /// <summary>
   /// PLDamage works out to 2 × level − 0.5, and MaxHP is (PLDamage + 0.5) × a multiplier that
   /// falls with level, plus 1. At level 3: PLDamage is 5.5 and MaxHP is 6 × 15 + 1 = 91, so 17
   /// hits. At level 25: 49.5 and 50 × 6 + 1 = 301, so 7 hits.
   /// </summary>
   void EnemyMaxHP()
   {
     PLD = PlayerScript.PlayerLevel;
       
       PLDamage = 0.5f + (PLD * 2) - 1;

       if(PlayerScript.PlayerLevel < 5)
       {
           MaxHP = (PLDamage + 0.5f) * 15 + 1;
       }
       if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
       {
            MaxHP = (PLDamage + 0.5f) * 14 + 1;
       }
       if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
       {
            MaxHP = (PLDamage + 0.5f) * 12 + 1;
       }
       if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
       {
            MaxHP = (PLDamage + 0.5f) * 10 + 1;
       }
       if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
       {
            MaxHP = (PLDamage + 0.5f) * 9 + 1;
       }
       if(PlayerScript.PlayerLevel >= 25)
       {
           MaxHP = (PLDamage + 0.5f) * 6 + 1;
       }
   }

   /// <summary>
   /// EnemyOnKnockBack halts movement for 0.1 s, and EnemyKnockBack blocks new hits for 0.3 s in
   /// total.
   /// </summary>
   IEnumerator OutOfKnockBack()
   {
       EnemyOnKnockBack = true;
       EnemyKnockBack = true;

       yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
       EnemyKnockBack = false;
   }

   /// <summary>
   /// Hit flash: a tint for 0.1 s, then a translucent white for 0.1 s, then opaque white.
   /// </summary>
   IEnumerator ChangeColorEnemy()
    {
        Color changeColor = new Color (1 ,1 ,0.6666667f ,1);
        spriteRenderer.color = changeColor;
        yield return new WaitForSeconds(0.1f);

        Color changeColor1 = new Color (1 ,1 ,1 ,0.7058824f);
        spriteRenderer.color = changeColor1;
        yield return new WaitForSeconds(0.1f);

        Color changeColor2 = new Color (1 ,1 ,1 ,1);
        spriteRenderer.color = changeColor2;
    }

   /// <summary>
   /// Draws four of the range radii around the enemy in the editor Scene view so they can be tuned
   /// visually.
   /// </summary>
   private void OnDrawGizmos() 
    {
      Gizmos.color = Color.green;
      Gizmos.DrawWireSphere(transform.position,rangeVision);
      Gizmos.DrawWireSphere(transform.position,rangeClose);
      Gizmos.DrawWireSphere(transform.position,rangeAttack);
      Gizmos.DrawWireSphere(transform.position,rangePersecution);
    }
}
