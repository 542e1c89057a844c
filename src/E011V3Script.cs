/*
 * Drives one ranged enemy. Each physics step it eases its HP bar, moves its overhead canvas,
 * measures the distance to the object tagged Player, chases the player inside rangePersecution,
 * turns to face them and fires a two-shot volley when they are in attack range. BulletGatlingun
 * hits go through DownHP, then CheckHP, then the knockback and flash coroutines. Once HP reaches
 * zero, EnemyDefeat spawns particles and drops and pays the player. Player level,
 * PlayerScript.ToEvent and the reward counters are static PlayerScript fields, so this enemy reads
 * and writes state it shares with the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only faceLeft and enemyDefeated below are static, so every E011V3Script instance shares one
/// facing state; each enemy keeps its own knockback and attack state.
/// </summary>
public class E011V3Script : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// RandomizeDrop moves i from 0 to 1 to 2 and back to 0; EnemyDefeat spawns the orb only while
    /// i is 2.
    /// </summary>
    int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    public float rangePersecution = 5;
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
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float inicialSpeed = 2f;
    /// <summary>
    /// speed times the step length is the largest change the HP bar fill may make per step, and
    /// actualState is the fill fraction it moves toward.
    /// </summary>
    float speed = 100;
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    
   
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is set, because it fills PLDamage and MaxHP from the
        // player level; at any level other than 5, 10, 15, 20 or 25, MaxHP keeps its Inspector
        // value.
        EnemyMaxHP();
        // This changes the global 2D collision matrix for layers 9 and 10, so it affects every
        // object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = gameObject.GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // The field is static, so each new enemy's Start resets it for every instance.
        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // A Player-tagged object must exist when Start runs, because .transform is read directly
        // from the search result.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Right after actualHP is set to MaxHP, this fraction is 1, so the bar starts full
        // whatever the lines above did.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        
        
    }

    
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // The distance is taken from the Rigidbody position, which is the same point the chase
        // below moves.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;

        }else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        // Chasing needs all four conditions: the player within rangePersecution, no knockback, no
        // volley in progress, and ToEvent at 0. MoveTowards caps each step at enemySpeed times
        // deltaTime, so the enemy stops on the player rather than overshooting.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 pos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(pos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;

        }
        else
        {
            enemySpeed = 3f;
        }


        // With rangeClose 1 and rangeAttack 2.5, if ToEvent is not 0 at a distance of 1.8, all
        // three branches fail, so OnRange keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
            
        }else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
            
        }
        


        // When both x positions are equal, neither branch runs and the facing and the canvas scale
        // stay as they were.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);

        }else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Attacking reads the OnRange value set just above.
        Attacking();
        // A new coroutine is started every step; any started while i is not 0 finishes at once
        // without changing i.
        StartCoroutine(RandomizeDrop());
        int RandomNumber = UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Attack is set first so that later steps neither start a second volley nor chase
            // until CanAttack clears it.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second projectile of the volley comes 0.5 s after the first.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, so one volley can start at most
    /// every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Starting from 0, i stays 0 for 1 s, then 1 for 1 s, then 2 for 2 s, then returns to 0.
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

    void OnTriggerEnter2D(Collider2D col)
    {

        // Only BulletGatlingun hurts this enemy. EnemyKnockBack stays true for 0.3 s after each
        // hit, so further hits in that window are ignored.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            bool OnHG = PlayerScript.OnHG != 0;
        }
        
        

    }


    public void DownHP()
    {


        // At player level 5 each hit removes 10.5. actualHP can go below zero here and is clamped
        // to 0 in the next FixedUpdate.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
        
    }

    

    public void CheckHP()
    {
        enemyDefeated = false;



        if (actualHP <= 0)
        {

            // The 0.1 s delay lets the hit particles and flash start before the object is
            // destroyed.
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

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // At a 0.02 s step the fill may move by 2 per step, which covers the whole 0 to 1
            // range, so the bar effectively jumps to actualState.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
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

        // Destroy takes effect at the end of the frame, so the Instantiate calls below can still
        // read the spawn transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 20 LevelExp and 36 LevelPoints.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 20f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 36f;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Level 5 gives PLDamage = 10 + 1 - 0.5 = 10.5, and then MaxHP = 11 * 7 + 50 = 127; level
        // 25 gives 51 * 2 + 50 = 152.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        MaxHP = ((PLDamage + 0.5f) * 7) + 50;

        if (PlayerScript.PlayerLevel == 10)
        MaxHP = ((PLDamage + 0.5f) * 6) + 50;

        if (PlayerScript.PlayerLevel == 15)
        MaxHP = ((PLDamage + 0.5f) * 5) + 50;

        if (PlayerScript.PlayerLevel == 20)
        MaxHP = ((PLDamage + 0.5f) * 3) + 50;

        if (PlayerScript.PlayerLevel == 25)
        MaxHP = ((PLDamage + 0.5f) * 2) + 50;
    }

    IEnumerator OutOfKnockBack()
    {


        // Movement stops for 0.1 s, while new Gatling hits stay blocked for 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    IEnumerator ChangeColorEnemy()
    {
        Color White_Yellow = new Color32(255, 255, 170, 255);
        // The sprite is tinted light yellow for 0.1 s, made partly transparent (alpha 180) for 0.1
        // s, then set back to opaque white.
        spriteRenderer.color = White_Yellow;
        yield return new WaitForSeconds(0.1f);
        Color Tra_Wi = new Color32(255, 255, 255, 180);
        spriteRenderer.color = Tra_Wi;
        yield return new WaitForSeconds(0.1f);
        Color Wi_Tra = new Color32(255, 255, 255, 255);
        spriteRenderer.color = Wi_Tra;
    }

    void OnDrawGizmos()
    {



        // These circles are drawn only in the editor; rangeShoot is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
}
