/*
 * Runs a second ranged enemy on the same loop as E011JV3Script: each physics step it chases the
 * player, faces them, fires a two-projectile volley when near, and animates its HP bar. It differs
 * in its numbers. Speed is a fixed 3 that drops to 0 during knockback or inside rangeClose. Health
 * is set only at five exact player levels, and it has its own damage bonuses, experience and
 * score. Hits are routed by projectile tag to damage methods, after which CheckHP either plays the
 * hurt clip or schedules EnemyDefeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011V3AScript : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate sets this to 0 or 3 before each move, so any Inspector value does not drive the
    /// chase.
    /// </summary>
    public float enemySpeed = 3;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Cycle counter that RandomizeDrop walks through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// when it reads 2.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Distance within which the enemy chases, provided there is no knockback, no running attack
    /// and PlayerScript.ToEvent is 0.
    /// </summary>
    public float rangePersecution = 5;

    private float inicialSpeed = 2;
    
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all E011V3AScript instances, separate
    /// from the ones in E011JV3Script. The other flags are per enemy.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    /// <summary>
    /// Fill units per second for the HP bar; any step of 0.01 s or more completes the bar's change
    /// in one call.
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
    /// PLD copies the player's level and PLDamage is the plain-hit damage EnemyMaxHP derives from
    /// it.
    /// </summary>
    public float PLD, PLDamage;


    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start () {
            // EnemyMaxHP runs before actualHP copies MaxHP. At levels other than 5, 10, 15, 20 and
            // 25, MaxHP keeps its Inspector value.
            PLD = PlayerScript.PlayerLevel;
            EnemyMaxHP();
            Physics2D.IgnoreLayerCollision(9, 10, true);
            actualHP = MaxHP;
            // The actualState set here is replaced at the end of Start, which leaves the bar full
            // and actualState at 1.
            RefreshHP(actualHP/MaxHP);
          rb2D = GetComponent<Rigidbody2D>();
            transform.position = new Vector2(transform.position.x, transform.position.y);
            enemyDefeated = false;
            EnemyOnKnockBack = false;
            EnemyKnockBack = false;
            CanMove = true;
            Attack = false;
            // Needs an object tagged Player; otherwise reading .transform on the null result
            // throws.
            player = GameObject.FindGameObjectWithTag("Player").transform;
            actualState = EnemyHPBarr.fillAmount;
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            EnemyHPBarr.fillAmount = 1.0f;
            EnemyHPBarr.fillAmount = actualHP/MaxHP;
            RefreshHP(actualHP/MaxHP);
        }
     private void FixedUpdate () {
         animator.SetBool ("Move", true);
            EnemyMaxHPtext.text = MaxHP.ToString();
            EnemyHPController();
            CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
            playerPos = Vector2.Distance(player.position, rb2D.position);

                       // Speed for this step's move: 0 during knockback, otherwise 3.
                       if(EnemyOnKnockBack){enemySpeed =0;} 
            else if(!EnemyOnKnockBack) {enemySpeed =3;}

            if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0 ) 
            {
                Vector2 playerP = new Vector2(player.position.x, player.position.y);
                // Moves at most enemySpeed * deltaTime without passing the player; speed 3 with a
                // 0.02 s step moves 0.06 units.
                Vector2 pos = Vector2.MoveTowards(rb2D.position, playerP,enemySpeed*Time.deltaTime);
                rb2D.MovePosition(pos);
            }
            if(playerPos <= rangeClose)
            {
                enemySpeed =0;
            }
            else
            {
                enemySpeed =3;
            }

            // OnRange is set inside rangeAttack when no event runs, and cleared beyond it. Inside
            // rangeAttack during an event, it is cleared only within rangeClose; otherwise it
            // keeps its last value.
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

           // Strict comparisons: at equal x neither branch runs, and the enemy keeps its last
           // facing and canvas flip.
           if (player.position.x < transform.position.x)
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
             Attacking();

         // A new RandomizeDrop coroutine starts each physics step; any that finds i past 0 ends
         // immediately.
         StartCoroutine(RandomizeDrop());
         Random.Range (0, RandomDrop.Length);
    }
   /// <summary>
   /// A volley fires one projectile now and a second 0.5 s later through Invoke, looked up by the
   /// name SpawnProjectil. Attack stays true for 3 s, pausing the chase and spacing volleys.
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
     /// CanMove returns after 0.5 s, and Attack clears 2.5 s later, 3 s after the volley began.
     /// </summary>
     IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f); 
            CanMove = true;
        yield return new WaitForSeconds(2.5f);
            Attack = false;
    }


    /// <summary>
    /// From i at 0, this steps i to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
    /// more.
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
    /// Each tag applies its own damage, then CheckHP, knockback and the tint. Gatling rounds wait
    /// out the 0.3 s EnemyKnockBack window, and other tags the 0.1 s EnemyOnKnockBack window.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {   
            colPos = col.transform;
            // Gatling particles appear at the bullet; the other tags use PointImpact.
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
    /// Plain hits remove PLDamage. At level 5 that is 10.5 against a MaxHP of 127: twelve hits
    /// leave 1 HP, and the thirteenth defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

     /// <summary>
     /// Grenade and splash damage are fixed at 12 and 9, whatever the player's level.
     /// </summary>
     public void DownHPG()
    {
        actualHP -= 12;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 9;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Flat bonuses on top of PLDamage: +3 for B, +2 for C, +3 for D and +6 for E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Each hit clears the shared enemyDefeated flag. At zero or less, EnemyDefeat is invoked by
    /// name after 0.1 s; otherwise the damage clip plays.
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
    /// Animates the bar toward actualState, then clamps actualHP into the range 0 to MaxHP; it runs
    /// before the move each step.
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
    /// Destroy completes at the end of the frame, so the spawn points below are still readable.
    /// Each defeat gives 20 experience and 36 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy (this.gameObject);
            Instantiate (EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
            if(i==2)
            {Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);}
            if(DropRecovery == 1)
            {Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);}
            PlayerScript.PlayerExp += 20;
            PlayerScript.Score += 36;
    }

    /// <summary>
    /// PLDamage = 2 * level + 0.5 at every level. Only levels exactly 5, 10, 15, 20 and 25 set
    /// MaxHP, with a multiplier falling from 7 to 2 plus a flat 50. For example, level 5 gives 11 *
    /// 7 + 50 = 127, level 10 gives 176, level 15 gives 205, level 20 gives 173 and level 25 gives
    /// 152.
    /// </summary>
    void EnemyMaxHP()
     {   
         PLD = PlayerScript.PlayerLevel;
         PLDamage = ((PLD*2)+1)-0.5f;

         if(PlayerScript.PlayerLevel == 5)
            {
                MaxHP = ((PLDamage + 0.5f) * 7)+50;
            }
            if(PlayerScript.PlayerLevel == 10)
            {
                 MaxHP = ((PLDamage + 0.5f) * 6) +50;
            }
             if(PlayerScript.PlayerLevel == 15)
            {
                 MaxHP = ((PLDamage + 0.5f) * 5) + 50;
            }
             if(PlayerScript.PlayerLevel == 20)
            {
                 MaxHP = ((PLDamage + 0.5f) * 3) + 50;
            }
             if(PlayerScript.PlayerLevel == 25)
            {
                  MaxHP = ((PLDamage + 0.5f) * 2) + 50;
            }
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
     /// Hit flash: a reduced-blue tint for 0.1 s, then white at about 71% opacity for 0.1 s, then
     /// opaque white.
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
        /// Editor-only Scene-view circles for the four ranges, drawn in green around the enemy.
        /// </summary>
        void OnDrawGizmos () {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere (transform.position, rangeVision);
            Gizmos.DrawWireSphere (transform.position, rangeClose);
            Gizmos.DrawWireSphere (transform.position, rangeAttack);
            Gizmos.DrawWireSphere (transform.position, rangePersecution);
                    }
}
