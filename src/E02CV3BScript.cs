/*
 * Drives one chasing, projectile-firing enemy. Each physics step it measures the distance to the
 * object tagged Player, walks toward a point one unit left of it while inside vision range, and
 * fires on a 3-second cycle while inside attack range. Trigger hits from tagged player shots
 * subtract fixed HP amounts, start the knockback and flash coroutines, and go through CheckHP,
 * which either plays the damage sound or schedules EnemyDefeat. The HP bar eases toward
 * actualState, the ratio that RefreshHP stores. Start counts the enemy into
 * StageTimeScript.NoEnemiesOnField and EnemyDefeat counts it out, grants experience and score, and
 * may spawn drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// faceLeft and enemyDefeated are static, so every instance of this class shares those two values;
/// all other state is per enemy.
/// </summary>
public class E02CV3BScript : MonoBehaviour
{
    /// <summary>
    /// Start calls EnemyMaxHP, which always overwrites this value from the player level, so 175 is
    /// never the live maximum.
    /// </summary>
    public float MaxHP = 175;
    /// <summary>
    /// FixedUpdate rewrites this value every step: 0 during knockback, otherwise 1.5 or 2.5
    /// depending on GameStatusScript.EnemySpeedPurchased.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;

    /// <summary>
    /// These are world-unit distances compared with playerPos. Inside rangeVision the enemy chases,
    /// inside rangeAttack it may fire, and at or inside rangeClose the move animation is held off.
    /// </summary>
    public float rangeVision= 6f;
    public float rangeClose= 1f;
    public float rangeShoot = 1f;
    public float rangeAttack=2.5f;
    public float rangePersecution=3.5f;

    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;

    private float inicialSpeed = 2f;

    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// RandomizeDrop moves this counter through 0, 1 and 2, and EnemyDefeat spawns the orb only if
    /// it reads 2.
    /// </summary>
    int i;

    public float playerPos;

    //Bool's

    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance (only enemyDefeated is static), so a hit or attack on
    /// one enemy changes only that enemy's state.
    /// </summary>
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// Set true in Start, cleared by an attack and set true again by CanAttack.
    /// </summary>
    public bool CanMove;

    //Graphics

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

    //Declaraciones

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// Captured when a projectile is fired. FixedUpdate compares it with EnemyPosMove, the position
    /// from the previous step, to set EnemyOnMove.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    //Barras y canvas del enemigo

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fill ratio that EnemyHPBarr eases toward; speed is the ease rate per second.
    /// </summary>
    float actualState;
    float speed = 100;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        StageTimeScript.NoEnemiesOnField++;
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP ();
        // This sets a physics rule between layers 9 and 10 for every object on them, not only this
        // one.
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        RefreshHP(actualHP/MaxHP);
        rb2D = GetComponent<Rigidbody2D> ();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;
        // Find the target
        player = GameObject.FindGameObjectWithTag ("Player").transform;
        // Taken together, these lines leave the bar full and actualState at 1, because actualHP
        // equals MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed); 
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }


    void FixedUpdate()
    {
        // With both GameStatusScript flags at 1, standardSpeed drops by 1 every physics step (2.5,
        // 1.5, 0.5, -0.5 and so on). The other two branches leave it unchanged.
        if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected==1)
        {
            standardSpeed--;
        }
        else if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected==0)
        {
            standardSpeed -= 0;
        }
        else if(GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed-= 0;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // EnemyHPController runs again near the end of this method, so a change in actualState can
        // move the bar twice in one step.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);    
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance (player.position, rb2D.position);
         // Speed is 0 while EnemyOnKnockBack is set, which is the first 0.1 s after a hit.
         if(EnemyOnKnockBack==true)
         {
            enemySpeed = 0;
         }
         else if(EnemyOnKnockBack==false)
         {
             if(GameStatusScript.EnemySpeedPurchased == 1)
             {
                 enemySpeed = 1.5f;
             }
             else
             {
                 enemySpeed = 2.5f;
             }
         }
        // The chase also needs PlayerScript.ToEvent at 0 and CanMove true; CanMove is cleared for
        // 0.5 s after each shot.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove==true) 
        {
            //Persecution
            Vector2 puntoObjetivo = new Vector2(player.position.x-1, player.position.y);
            // The target is one unit left of the player. MoveTowards never overshoots it and
            // advances at most enemySpeed times the step, e.g. 2.5 x 0.02 s = 0.05 units.
            Vector2 posicionEnemigo = Vector2.MoveTowards (rb2D.position, puntoObjetivo, enemySpeed*Time.deltaTime);
            rb2D.MovePosition (posicionEnemigo);
        }

         // With the defaults: at 2.0 and ToEvent 0, OnRange is true; at 3.0 it is false. The
         // rangeClose branch is reached only when ToEvent is nonzero at a distance below 1.
         // Between 1 and 2.5 with ToEvent nonzero, OnRange keeps its last value.
         if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
         {
            OnRange=true;
         }
         else if(playerPos>rangeAttack)
         {
             OnRange=false;
         }
         else if (playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        if (player.position.x < transform.position.x) 
        {
            transform.localScale = new Vector3 (1, 1, 1);
            // Because faceLeft is static, it holds the value written by whichever enemy updated
            // last.
            faceLeft=true;
            CanvasE.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
        } 
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3 (-1, 1, 1);
            faceLeft=false;
            CanvasE.transform.localScale = new Vector3 (-0.2f, 0.2f, 1);
        }

        // Once set to 1, EnemyOnMove stays 1 until Attacking resets it to 0.
        if(EnemyPosMove!=EnemyPos)
        {
            EnemyOnMove=1;
        }

        // Later SetBool calls on E014CMove overwrite these ones, so the final value is true only
        // when CanMove is true and playerPos lies strictly between rangeClose and rangeVision.
        if(EnemyOnMove==1)
        {
             animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }

        if(CanMove==true)
        {
            animator.SetBool("E014CMove", true);
        }
        if(CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos<=rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if(playerPos>=rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        EnemyHPController();
        // A new coroutine starts every physics step; one that starts while i is nonzero ends at
        // once.
        StartCoroutine(RandomizeDrop ());
        Attacking();
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat=EnemyOnMove;
    }

    void Attacking()
    {
        if(OnRange==true)
        {
             // A shot needs OnRange true, Attack false and ToEvent 0. It also stops movement and
             // the move animation.
             if(Attack == false && PlayerScript.ToEvent == 0)
            {
                // Attack stays true for 3 s through CanAttack, which limits firing to one
                // projectile per 3 s.
                Attack = true;
                CanMove=false;
                EnemyOnMove = 0;
                animator.SetBool("E014CMove", false);
                Instantiate(ProjectilPrefab,ProjectilSpawn.position, ProjectilSpawn.rotation);
                EnemyPos=transform.position;
                StartCoroutine (CanAttack ());
            }
        }
    }

    /// <summary>
    /// Timeline from a shot: at 0.5 s CanMove returns and chasing resumes; at 3 s Attack clears and
    /// the next shot is allowed.
    /// </summary>
    IEnumerator CanAttack()
    {
            yield return new WaitForSeconds(0.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);
            Attack = false;
        
    }

    /// <summary>
    /// A run that begins with i at 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0
    /// after 2 s more. Runs started in the same window overlap and each writes i on its own
    /// schedule.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i==0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if(i==1)
            {
            yield return new WaitForSeconds(1);
            i = 2;
                if(i==2)
            {
            yield return new WaitForSeconds(2);
            i = 0;
            }
            }
        }
    }



    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling shots are blocked by EnemyKnockBack for 0.3 s after a hit, and their particles
        // appear at the bullet. Every other tag is blocked by EnemyOnKnockBack for 0.1 s and uses
        // PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack==false)
        {
            colPos =col.transform;
            Instantiate (HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP must drop before CheckHP reads it.
            DownHP();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack==false)
        {
            Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }
    }

    /// <summary>
    /// Damage by tag: Bullet and Splash 18, Grenade 22, BulletB 25, BulletC 34, BulletD 37, BulletE
    /// 43. For example, MaxHP 37 after one Bullet gives a stored ratio of 19/37, about 0.51.
    /// </summary>
    public void DownHP()
    {
        actualHP-=18;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPG()
    {
        actualHP-=22;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP-=18;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPb()
    {
        actualHP-=25;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP-=34;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP-=37;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe()
    {
        actualHP-=43;
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Invoke looks EnemyDefeat up by its string name, so renaming that method breaks this
            // call without a compile error.
            Invoke ("EnemyDefeat", 0.1f);
        } 
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play ();      
        }
    }

    /// <summary>
    /// This only stores the target ratio; EnemyHPController moves the visible bar toward it on
    /// later steps.
    /// </summary>
    public void RefreshHP (float healthPercentage)
    {
        actualState=healthPercentage;
    }

    //Enemy bars

    void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            // The maximum change per call is Time.deltaTime x 100, e.g. 0.02 x 100 = 2, so any
            // change within 0..1 completes in one call.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime*speed); 
        }
        // Clamping happens after the ratio is stored, so a kill such as 32 - 34 = -2 leaves
        // actualState at -0.0625 while actualHP becomes 0.
        if(actualHP>= MaxHP)
        {
            actualHP=MaxHP;
        }
        if(actualHP<0)
        {
            actualHP=0;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and score changes below
        // still run.
        Destroy (gameObject);
        Instantiate (EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i==2)
        {
            Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery==1)
        {
            Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp+=35;
        PlayerScript.Score+=40;
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Only the exact levels 5, 10, 15, 20 and 25 map to 32, 37, 42, 47 and 52; any other level,
    /// e.g. 7, falls through to 32.
    /// </summary>
    void EnemyMaxHP()
    {
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 32;
        }
        else if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 37;
        }
        else if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 42;
        }
        else if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 47;
        }
        else if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 52;
        }
        else
        {
            MaxHP = 32;
        }
    }
    /// <summary>
    /// One hit opens two windows: EnemyOnKnockBack for 0.1 s, which stops chasing and blocks
    /// non-gatling hits, and EnemyKnockBack for 0.3 s, which blocks gatling hits.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds (0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds (0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    {
        // Each stage lasts 0.1 s: a tint with reduced blue, then partial transparency, then opaque
        // white again.
        spriteRenderer.color = new Color (1f,1f,0.6666667f,1);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f,1f,1,0.7058824f);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f, 1f, 1, 1);
    }

    /// <summary>
    /// This runs in the editor only; it draws four ranges, and rangeShoot is not among them.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
