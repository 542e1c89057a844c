/*
 * Controls a single ranged enemy that chases and shoots at the player. FixedUpdate picks a walk
 * animation and facing from the player's side, moves toward the player inside rangePersecution,
 * sets OnRange, calls Attacking and refreshes the floating HP bar. A hit from a BulletGatlingun
 * trigger subtracts PLDamage, flashes the sprite and blocks further hits briefly; at zero HP,
 * EnemyDefeat removes the enemy, drops items and rewards PlayerScript. faceLeft and enemyDefeated
 * are static, so every instance writes the same two flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E010A2V2Script : MonoBehaviour
{
    private Transform player;
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    [SerializeField]
    private Vector2 enemyPosition;
    private float inicialSpeed = 2f;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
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

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Fill units per second for the HP bar; over a 0.02 s step this gives 2, enough to cover the
    /// full bar, so the bar settles in one step.
    /// </summary>
    private float speed = 100f;

  
    // Start is called before the first frame update
    void Start()
    {
        // Applies to the whole physics world: layers 9 and 10 ignore each other for all objects.
        Physics2D.IgnoreLayerCollision(9,10, true);
        // Sets MaxHP and PLDamage from the current player level, so it must come before the copy
        // into actualHP; these values are not recomputed later.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // This throws in a scene that has no object tagged Player.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, 
        actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        // This equals 1 at spawn, because actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
        
     
    }

    void FixedUpdate()
    {
        // Steps one unit toward the player on x when the x values differ, and on y only when they
        // match. Enemy (0, 0) and player (0, -3) give (0, -1), which selects MoveDown.
        if(player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
           
        }else if(player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
               
        }else if(player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
           
        }else if(player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
             
        }else if(player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
             
        }else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } 

        // Each branch sets one direction bool and clears the rest; when the positions are equal or
        // PlayerScript.ToEvent is nonzero, the bools keep their values.
        if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
           
           
        }else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
             animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
               
        }else if(enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
            
        }else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
          
        }
   
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;

        }else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }



        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback is excluded here, so enemySpeed was just set to 3 and one 0.02 s step covers
        // at most 0.06 units; MoveTowards stops at the player.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && 
        PlayerScript.ToEvent == 0) //ENEMY FOLLOW PLAYER
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPost = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPost);
        }

        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }else{enemySpeed = 3f;}

        if(Attack == true)
        {
            enemySpeed = 0f;
        }

        if(Attack == false)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // The canvas follows CanvasPos, one unit higher.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1f);

        // Under the defaults (attack 1.5, close 2), OnRange is true only when the distance is
        // under 1.5 and no event runs; a distance of exactly 1.5 falls through to the last branch,
        // which clears it.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0) //ATTACK
        {
            OnRange = true;
            
        }else if(playerPos > rangeAttack)
        {
            OnRange = false;
            
        }else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // A negative x scale mirrors the enemy to face right, and the canvas is mirrored with it;
        // at equal x, nothing changes.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);

        }

        Attacking();

        // Started every physics step; a run only waits and changes i when i was 0 at its start.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }




    /// <summary>
    /// Fires two shots 0.5 s apart. Attack blocks another volley for 3 s and is kept per
    /// instance.
    /// </summary>
    private void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Releases CanMove 0.5 s into the volley, and releases Attack 2.5 s after that.
    /// </summary>
    IEnumerator CanAttack()
    {
         yield return new WaitForSeconds(0.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);

            Attack = false;
    }

    /// <summary>
    /// Cycles i: it becomes 1 after 1 s, 2 after 2 s and 0 again after 4 s; the orb in EnemyDefeat
    /// depends on i being 2 at the moment of defeat.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;

            if (i == 1)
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
        // Hits that land within 0.3 s of the last one are ignored through EnemyKnockBack; HP drops
        // before CheckHP reads it.
        if(col.tag == "BulletGatlingun" &&  EnemyKnockBack == false)
        {
            
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
    }

    public void DownHP()
    {
        // Against a level 10 player, PLDamage is 30.5 and MaxHP is 31 * 5 + 1 = 156, so six hits.
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        
        // Defeat follows 0.1 s later, inside the 0.3 s lockout, so repeated bullets can't schedule
        // it twice.
        if(actualHP <= 0)
        {   
            Invoke("EnemyDefeat", 0.1f);
        }else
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
    /// Called every step; RefreshHP only stores the target, while this method moves the bar and
    /// keeps actualHP within 0 to MaxHP.
    /// </summary>
    void EnemyHPController()
    {
         if(EnemyHPBarr.fillAmount != actualState)
        {
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, 
        actualState, Time.deltaTime * speed);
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


    public void EnemyDefeat()
    {
        // The object survives until the frame ends, so the spawns and rewards below still happen.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, 
        EnDefPartic.rotation);

        if(i == 2)
        {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Only a DropRecovery value of exactly 1 spawns the recovery item.
        if(DropRecovery == 1)
        {
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, 
        SpawnDropRecovery.rotation);
        }
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }


     /// <summary>
     /// Levels below 5 use factor 12, levels 5 to 9 use 7, 10 to 14 use 5, 15 to 19 use 3, 20 to 24
     /// use 2, and 25 and up use 1. Higher levels need fewer hits; for example, at level 1 it takes
     /// fourteen hits of 3.5 to remove MaxHP 49.
     /// </summary>
     private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 3 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5)
        {
        MaxHP = (PLDamage + 0.5f) * 12 + 1;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
        MaxHP = (PLDamage + 0.5f) * 7 + 1;    
        } 
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
        MaxHP = (PLDamage + 0.5f) * 5 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
        MaxHP = (PLDamage + 0.5f) * 3 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 1;    
        }
        if(PlayerScript.PlayerLevel >= 25)
        {
        MaxHP = (PLDamage + 0.5f) * 1 + 1;   
        }


    }

    /// <summary>
    /// Gives 0.1 s without pursuit, then 0.2 s more of immunity to bullets.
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
    /// Shows two hit colors for 0.1 s each, then returns to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color SpriteRend = new Color(1,1,0.6666667f,1);
        spriteRenderer.color = SpriteRend;

        yield return new WaitForSeconds(0.1f);

        Color SpriteRend2 = new Color(1,1,1,0.7058824f);
        spriteRenderer.color = SpriteRend2;

        yield return new WaitForSeconds(0.1f);

        Color SpriteRend3 = new Color(1,1,1,1);
        spriteRenderer.color = SpriteRend3;
    }

    /// <summary>
    /// Scene-view circles for the four ranges.
    /// </summary>
    private void OnDrawGizmos() 
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }

    
}
