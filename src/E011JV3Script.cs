/*
 * Drives one ranged enemy in a 2D Unity scene. Each physics step it chases the player, turns to
 * face them, fires a two-shot volley when in range, and eases its HP bar toward the current health
 * ratio. Start derives both its health and the player's plain-hit damage from the player's level.
 * A trigger hit subtracts an amount chosen by the projectile's tag, then CheckHP either plays a
 * hurt sound or schedules EnemyDefeat, which spawns effects and drops and awards experience and
 * score. Short coroutines time the knockback window, the hit tint, the attack cooldown and the
 * counter i that gates the orb drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011JV3Script : MonoBehaviour
{
    public float MaxHP = 7;
    public float enemyStandardSpeed = 2;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    /// <summary>
    /// Cycle counter that RandomizeDrop walks through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// when it reads 2.
    /// </summary>
    private int i;

    /// <summary>
    /// Read only by EnemyDefeat, which spawns the recovery drop only when this equals 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 3;
    /// <summary>
    /// Distance within which the enemy moves toward the player. The chase also needs no active
    /// knockback, no running attack and PlayerScript.ToEvent at 0.
    /// </summary>
    public float rangePersecution = 6.5f;

    private float inicialSpeed = 2;
    
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them. The
    /// other flags belong to each enemy: a hit pauses the chase and blocks hits on that enemy only.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    /// <summary>
    /// Rate of the HP bar's fill animation in fill units per second; at 100, any step of 0.01 s or
    /// more covers the whole 0 to 1 fill range in one call.
    /// </summary>
    private float speed = 100f;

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

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;
    /// <summary>
    /// PLD copies the player's level and PLDamage is the plain-hit damage that EnemyMaxHP derives
    /// from it.
    /// </summary>
    public float PLD, PLDamage;

    public float enemySpeed;
    /// <summary>
    /// Speed that replaces the standard speed during knockback or when the player is within
    /// rangeClose.
    /// </summary>
    public float closeSpeed;


    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio written by RefreshHP and approached by EnemyHPBarr in EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start () {

            // With the speed upgrade bought, enemyStandardSpeed drops by 1 (the default 2 becomes
            // 1); otherwise it is reset to 2, overriding any Inspector value.
            if (GameStatusScript.EnemySpeedPurchased == 1){enemyStandardSpeed -=1;}
            else { enemyStandardSpeed = 2;}

            // Turns off collisions between layers 9 and 10 for the whole physics world, not only
            // for this enemy.
            Physics2D.IgnoreLayerCollision(9, 10, true);
            PLD = PlayerScript.PlayerLevel;
            // Must run before actualHP copies MaxHP, because it overwrites MaxHP and PLDamage from
            // the player's level.
            EnemyMaxHP();
            actualHP = MaxHP;
            rb2D = GetComponent<Rigidbody2D>();
            transform.position = new Vector2(transform.position.x, transform.position.y);
            // enemyDefeated is static, so spawning any instance clears it for all of them.
            enemyDefeated = false;
            EnemyOnKnockBack = false;
            EnemyKnockBack = false;
            CanMove = true;
            Attack = false;
            // Needs an object tagged Player in the scene; if none exists, the lookup returns null
            // and reading .transform throws.
            player = GameObject.FindGameObjectWithTag("Player").transform;
            // After these steps the bar is full, because actualHP equals MaxHP here. RefreshHP
            // then leaves actualState at 1, so EnemyHPController has nothing to animate until the
            // first hit.
            actualState = EnemyHPBarr.fillAmount;
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            EnemyHPBarr.fillAmount = 1.0f;
            EnemyHPBarr.fillAmount = actualHP/MaxHP;
            RefreshHP(actualHP/MaxHP);
        }
     private void FixedUpdate () {
         // Order within each step: update the label and bar, measure the distance, move, set
         // facing, then try to attack.
         animator.SetBool ("Move", true);
            EnemyMaxHPtext.text = MaxHP.ToString();
            EnemyHPController();
            // Keeps the enemy's canvas one unit above CanvasPos, reapplied every step.
            CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
            playerPos = Vector2.Distance(player.position, rb2D.position);

            // Chooses the speed used by this step's move: closeSpeed during knockback,
            // enemyStandardSpeed otherwise.
            if(EnemyOnKnockBack){enemySpeed = closeSpeed;} 
            else if(!EnemyOnKnockBack) {enemySpeed = enemyStandardSpeed;}

            if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0 ) 
            {
                Vector2 playerP = new Vector2(player.position.x, player.position.y);
                // MoveTowards moves at most enemySpeed * deltaTime and never past the player; for
                // example, speed 2 with a 0.02 s step moves 0.04 units.
                Vector2 pos = Vector2.MoveTowards(rb2D.position, playerP,enemySpeed*Time.deltaTime);
                rb2D.MovePosition(pos);
            }
            if(playerPos <= rangeClose)
            {
                enemySpeed = closeSpeed;
            }
            else
            {
                enemySpeed = enemyStandardSpeed;
            }

            // OnRange is set inside rangeAttack while no event runs, and cleared beyond
            // rangeAttack. Inside rangeAttack during an event, it is cleared only within
            // rangeClose; otherwise it keeps its last value.
            if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
            {
                OnRange = true;
            }
            else if(playerPos > rangeAttack)
            {
                OnRange = false;
            }
            else if(playerPos < rangeClose)
            {
                OnRange = false;
            }

           // At equal x the enemy faces left. The canvas x scale takes the same sign as the
           // enemy's, so the two flip together.
           if (player.position.x <= transform.position.x)
            {
                transform.localScale = new Vector3(1,1,1);
                faceLeft = true;
                
                CanvasE.transform.localScale = new Vector3(.2f,.2f,1);
            }
            else if (player.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(-1,1,1);
                faceLeft = false;
               
                CanvasE.transform.localScale = new Vector3(-.2f,.2f,1);
            }
             // Attacking reads the OnRange value set above, so this step's distance decides
             // whether a volley starts.
             Attacking();

         // A new RandomizeDrop coroutine starts every physics step; any that finds i already past
         // 0 ends at once.
         StartCoroutine(RandomizeDrop());
    }
   /// <summary>
   /// Sets Attack to true and fires one projectile now. Invoke then fires a second one 0.5 s later,
   /// finding the method by the name SpawnProjectil. Attack stays true for 3 s, which pauses the
   /// chase and spaces volleys at least 3 s apart.
   /// </summary>
   void Attacking()
    {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = !Attack;
            CanMove = false;
            Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);  
             Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    
    void SpawnProjectil()
    { 
        Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);  
    }
    /// <summary>
    /// CanMove returns after 0.5 s, when the second projectile spawns, and Attack is cleared 2.5 s
    /// after that.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f); 
            CanMove = true;
        yield return new WaitForSeconds(2.5f);
            Attack = false;
    }


    /// <summary>
    /// When i is 0, this moves it to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
    /// more, so i reads 2 for 2 s of every 4 s cycle.
    /// </summary>
    IEnumerator RandomizeDrop()


    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f); 
            i= 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i= 0;
                }
            }
        }
    }


    /// <summary>
    /// Each hit tag applies its own damage, then CheckHP, the knockback window and the tint.
    /// Gatling rounds are gated by EnemyKnockBack, which lasts 0.3 s after a hit. The other tags
    /// use EnemyOnKnockBack, which lasts 0.1 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {   colPos = col.transform;
            // Gatling hit particles appear at the bullet's position; the other tags use the fixed
            // PointImpact point.
            Instantiate (HitParticlesPrefab, colPos.position, colPos.rotation); 
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
             StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
         if(col.tag == "BulletB"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPb();
            CheckHP();
           StartCoroutine(OutOfKnockBack());
         StartCoroutine(ChangeColorEnemy());
        }
         if(col.tag == "BulletC"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPc();
            CheckHP();
          StartCoroutine(OutOfKnockBack());
          StartCoroutine(ChangeColorEnemy());
          
        }
         if(col.tag == "BulletD"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPd();
            CheckHP();
          StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletE"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPe();
            CheckHP();
          StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


          if(col.tag == "Grenade"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPG();
            CheckHP();
          StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
          if(col.tag == "Splash"  && !EnemyOnKnockBack)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHPS();
            CheckHP();
          StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Player")
        {
            var Player = (PlayerScript.OnHG);
        }

    }
    /// <summary>
    /// Plain hits remove PLDamage. At level 1 that is 2.5 against a MaxHP of 10, so four hits
    /// defeat the enemy. The ratio passed to RefreshHP can go below 0, because actualHP is only
    /// clamped later in EnemyHPController.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

     /// <summary>
     /// Grenade and splash damage are fixed at 26 and 15, whatever the player's level.
     /// </summary>
     public void DownHPG()
    {
        actualHP -= 26;
        RefreshHP(actualHP/MaxHP);
    }
     public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// The lettered bullets add a flat bonus to PLDamage: +2, +3, +5 and +6 for B through E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP/MaxHP);
    }

     /// <summary>
     /// PLDamage = 2 * level + 0.5, and MaxHP = (PLDamage + 0.5) * 3 + 1. Every level band applies
     /// this same formula, so level 1 gives 2.5 and 10, and level 10 gives 20.5 and 64.
     /// </summary>
     void EnemyMaxHP()
     {
         PLD = PlayerScript.PlayerLevel;
         PLDamage = ((PLD*2)+1)-0.5f;
            if(PlayerScript.PlayerLevel < 5)
            {
                MaxHP = ((PLDamage + 0.5f) * 3)+1;
            }
            if(PlayerScript.PlayerLevel >=5 &&  PlayerScript.PlayerLevel < 10)
            {
                MaxHP = ((PLDamage + 0.5f) * 3) +1;
            }
             if(PlayerScript.PlayerLevel >=10 &&  PlayerScript.PlayerLevel < 15)
            {
                MaxHP = ((PLDamage + 0.5f) * 3) + 1;
            }
             if(PlayerScript.PlayerLevel >=15 &&  PlayerScript.PlayerLevel < 20)
            {
                MaxHP = ((PLDamage + 0.5f) * 3) + 1;
            }
             if(PlayerScript.PlayerLevel >=20 &&  PlayerScript.PlayerLevel < 25)
            {
                MaxHP = ((PLDamage + 0.5f) * 3) + 1;
            }
             if(PlayerScript.PlayerLevel >= 25)
            {
                MaxHP = ((PLDamage + 0.5f) * 3) + 1;
            }
     }

    /// <summary>
    /// Each hit clears the shared enemyDefeated flag. At zero or less, EnemyDefeat runs 0.1 s later
    /// through Invoke by name. Above zero, the damage clip is loaded into the audio source and
    /// played.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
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
    
    /// <summary>
    /// Runs before the move each step. It animates the bar toward actualState, then clamps actualHP
    /// into the range 0 to MaxHP.
    /// </summary>
    private void EnemyHPController ()
    {
        if (EnemyHPBarr.fillAmount != actualState) { 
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
    /// Destroy takes effect at the end of the frame, so the effect and drops below can still read
    /// this object's spawn points. Each defeat adds 35 experience and 22 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy (this.gameObject);
            Instantiate (EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
            if(i==2)
            {Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);}
            if(DropRecovery == 1)
            {Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);}
            PlayerScript.PlayerExp += 35;
            PlayerScript.Score += 22;
    }

     /// <summary>
     /// EnemyOnKnockBack lasts 0.1 s, pausing the chase and blocking most hit tags. EnemyKnockBack
     /// lasts 0.3 s in all and blocks only gatling hits.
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
     /// Hit flash: a tint with reduced blue for 0.1 s, then white at about 71% opacity for 0.1 s,
     /// then opaque white.
     /// </summary>
     IEnumerator ChangeColorEnemy()
     {
        spriteRenderer.color = new Color( 1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f); 
        spriteRenderer.color = new Color( 1, 1, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f); 
        spriteRenderer.color = new Color( 1, 1, 1f, 1f);
        }

        /// <summary>
        /// Editor-only drawing of the four ranges as green circles around the enemy in the Scene
        /// view.
        /// </summary>
        void OnDrawGizmos () {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere (transform.position, rangeVision);
            Gizmos.DrawWireSphere (transform.position, rangeClose);
            Gizmos.DrawWireSphere (transform.position, rangeAttack);
            Gizmos.DrawWireSphere (transform.position, rangePersecution);
                    }
}
