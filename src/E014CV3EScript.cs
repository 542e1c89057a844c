/*
 * Runs one ranged enemy from FixedUpdate. The enemy chases the Player-tagged object while it is
 * within rangeVision, mirrors itself and its health canvas toward it, and shoots once through
 * Attacking when it is within rangeAttack. The Attack and CanMove flags link Attacking to
 * CanAttack, which times the pause after a shot and the wait before the next. OnTriggerEnter2D
 * maps each bullet tag to a damage method and then CheckHP, which either sounds the hurt clip or
 * schedules EnemyDefeat for drops, particles, experience and score. Start calls EnemyMaxHP before
 * setting actualHP because MaxHP may change there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Ranged enemy that chases the player, fires one projectile per attack cycle and drops an orb or
/// recovery item when defeated. Each instance keeps its own attack and knockback flags.
/// </summary>
public class E014CV3EScript : MonoBehaviour
{

/// <summary>
/// Kept unless the player level is exactly 5, 10, 15, 20 or 25 when EnemyMaxHP runs.
/// </summary>
public float MaxHP = 175;
private Transform player; 
public SpriteRenderer spriteRenderer;
public Animator animator;
public Rigidbody2D rb2D;
public Collider2D colaider;
public float enemySpeed = 2.5f;
public float actualHP;
public float DropRecovery;
public float[] RandomDrop;
/// <summary>
/// Phase counter stepped by RandomizeDrop; EnemyDefeat drops the orb only at phase 2.
/// </summary>
int i;
/// <summary>
/// A distance recomputed each physics step, compared by every range test in FixedUpdate.
/// </summary>
public float playerPos = 0;
public float rangeVision = 5;
public float rangeClose = 1f;
public float rangeShoot = 1f;
public float rangeAttack = 2.5f;
public float rangePersecution = 3.5f;
/// <summary>
/// faceLeft and enemyDefeated are static and shared across all instances; the others are per enemy.
/// </summary>
public static bool faceLeft;
public bool OnRange;
public bool Attack;
public static bool enemyDefeated;
public bool EnemyOnKnockBack;
/// <summary>
/// Hit windows opened by OutOfKnockBack: EnemyOnKnockBack for 0.1 s, which blocks most tag
/// branches, and EnemyKnockBack for 0.3 s, which blocks only the Gatling branch.
/// </summary>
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
/// <summary>
/// EnemyPos is the spot of the last shot, set first in Start; EnemyPosMove is the position saved at
/// the end of each physics step.
/// </summary>
public Vector2 EnemyPos, EnemyPosMove;
public float EnemyOnMove;
public float EnemyOnMovefloat;
float inicialSpeed = 2;
float speed = 100f;
Transform colPos;
public float PLD;
/// <summary>
/// Per-hit damage derived from the player level, also the level term in MaxHP.
/// </summary>
public float PLDamage;
public Image EnemyHPBarr;
public Text EnemyMaxHPtext;
float actualState;
public Transform CanvasPos;
public GameObject CanvasE;

    void Start()
    {
        // Changes the collision matrix for all objects on layers 9 and 10, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();

        actualHP = MaxHP;        
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to a Vector3 position sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y); 
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Fails with a null reference if no object is tagged Player when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyPos = new Vector2 (transform.position.x,transform.position.y);
        EnemyOnMove = 0;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance((Vector2)player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        } else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // The speed set here is the one used below, since it runs after the knockback check: 0
        // within rangeClose, otherwise 2.5.
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0;
        } else {
            enemySpeed = 2.5f;
        }

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove)
        {
            // The chase target sits one unit left of the player, whichever side the enemy
            // approaches from.
            Vector2 targetPos = new Vector2(player.position.x - 1f, player.position.y);

            Vector2 newPos = Vector2.MoveTowards (rb2D.position, targetPos, enemySpeed*Time.deltaTime);
            rb2D.MovePosition(newPos);
        } 

        // If ToEvent is nonzero and the distance lies between rangeClose and rangeAttack, no
        // branch matches and OnRange keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        } else if (playerPos > rangeAttack)
        {
            OnRange = false;
        } else if (playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        // Equal x values match neither branch, so the previous facing remains.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        } else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Detects that the enemy has moved away from where it last fired; EnemyOnMove then stays 1
        // until the next shot resets it.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove=1;
        }
        if(EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        } else {
            animator.SetBool("E014CMove", false);
        }
        // These checks run after the EnemyOnMove result and overwrite it; the last true condition
        // sets the final animator value.
        if(CanMove)
        {
            animator.SetBool("E014CMove", true);
        }
        if(!CanMove)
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

        EnemyHPController();
        // Called every physics step, so many coroutine runs exist at once; those started while i
        // is not 0 end immediately.
        StartCoroutine(RandomizeDrop());
        Attacking();
        EnemyPosMove = new Vector2 (transform.position.x,transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
    
    void Attacking()
    {
        // Setting Attack to true before the coroutine starts prevents a second shot on later steps
        // until CanAttack clears it.
        if(OnRange==true && Attack==false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position,ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// 0.5 s without movement after firing, then 2.5 s more before Attack is cleared, giving one
    /// shot per 3 s at most.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    
    /// <summary>
    /// From phase 0 the run waits 1 s to reach 1, 1 s to reach 2 and 2 s to return to 0; each inner
    /// test passes because i was just set.
    /// </summary>
    IEnumerator RandomizeDrop(){
        if(i==0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

/// <summary>
/// Tags are tested in separate if statements, but one collider has one tag, so at most one branch
/// runs per trigger.
/// </summary>
void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 

        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 
        
        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 

    if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 

    if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 
    if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 
                if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 
                        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        } 
    }

    /// <summary>
    /// Plain bullets remove PLDamage. The lettered variants add 5, 7, 2 or 5, so at level 10
    /// (PLDamage 20.5) a BulletC hit removes 27.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    //Damage by Grenade
    public void DownHPG()
    {
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }

    //Damage by Splash
    public void DownHPS()
    {
        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated=false;
        // Defeat is deferred 0.1 s through Invoke by method name; any HP above 0 only triggers the
        // hurt sound.
        if(actualHP <= 0)
        {
            Invoke( "EnemyDefeat", 0.1f);
        } else {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }          
    }

    /// <summary>
    /// The stored value is a fraction of MaxHP, for example 46 of 92 HP gives 0.5.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step limit is Time.deltaTime × 100; at the default 0.02 s fixed step that limit
            // is 2, so the fill reaches the target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        
        // Clamps only actualHP; the fraction sent earlier to RefreshHP is left as it was.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        } 
        if(actualHP < 0)
        {
            actualHP = 0;
        } 
    }

    public void EnemyDefeat()
    {
        // The object is removed only at the end of the frame, so the code after Destroy still
        // spawns drops and adds 50 experience and 80 score.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Nothing in this class sets DropRecovery; the recovery item appears only when its
        // external value equals 1.
        if(DropRecovery==1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position,SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 50;
        PlayerScript.Score = PlayerScript.Score + 80;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5, and MaxHP = (PLDamage + 0.5) × 2 + 50; level 15 gives PLDamage
    /// 30.5 and MaxHP 112.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel; 
        PLDamage = PLD * 2 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 50;
        } 
        if(PlayerScript.PlayerLevel == 10)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 50;
        } 
        if(PlayerScript.PlayerLevel == 15)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 50;
        } 
        if(PlayerScript.PlayerLevel == 20)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 50;
        } 
        if(PlayerScript.PlayerLevel == 25)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 50;
        } 
    }

    /// <summary>
    /// Both flags turn on together; the short one clears after 0.1 s and the long one after another
    /// 0.2 s.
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
    /// Pale yellow, then white at about 70 % opacity, then opaque white, each held 0.1 s; any
    /// starting tint is lost.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1f, 1f, 0.6666667f, 1f);
            spriteRenderer.color = yellow; 
        yield return new WaitForSeconds(0.1f);
        Color transparent = new Color(1f, 1f, 1f, 0.7058824f);
            spriteRenderer.color = transparent;
        yield return new WaitForSeconds(0.1f);
        Color normal = new Color(1f, 1f, 1f, 1f);
            spriteRenderer.color = normal;
    }

    /// <summary>
    /// Draws the vision, close, attack and persecution radii in the Scene view only.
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
