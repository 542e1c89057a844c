/*
 * Runs a boss with the same attack cycle, hit handling, HP scaling and rewards as BossCV2AScript,
 * but it adds and removes 5 rather than 2 on StageBossCV2Script.CanSpawnBoss. FixedUpdate steps
 * the counter i through RandomizeDrop and starts a random pattern from Attacking while i is 1 and
 * Attack is false. Each bullet hit lowers HP by the level-based PLDamage, refreshes the bar target
 * and checks for defeat. Its statics belong to this class, so they are independent of the A boss
 * but shared by every B instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossCV2BScript : MonoBehaviour
{

    [SerializeField]
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    
    public Rigidbody2D rb2D;

    public BoxCollider2D Colaider;
    
    public Transform player;

    public Transform EnDefPartic;
    public Transform ProjectilLeftSpawn;
    public Transform ProjectilRightSpawn;
    public Transform ProjectilBSpawn;
    public Transform SpawnDrop;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilLeftPrefab;
    public GameObject ProjectilRightPrefab;
    public GameObject ProjectilBPrefab;
    public GameObject BossDropPrefab;

    /// <summary>
    /// Cycle counter for RandomizeDrop; attacks may start only while it is 1.
    /// </summary>
    int i = 0;
    
    public float rangeVision = 5f;
    public float rangeClose = 2f;
    public float rangeAttack = 2f;

    float inicialSpeed = 2f;

    float speed = 100f;

    public float playerPos;

    /// <summary>
    /// Static flag held from the pattern choice in Attacking until CanAttack or the pattern's own
    /// coroutine clears it.
    /// </summary>
    public static bool Attack;

    public float actualHP;
    public float MaxHP;
    public static bool enemyDefeated;
    public static bool EnemyOnKnockBack;
    public static bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    public float[] SelectAttack;
    public int RandomAttack;

    public float[] timeHide;

    public int randomHide;
    
    Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;

    public GameObject CanvasE;
    
    
    // Start is called before the first frame update
    void Start()
    {
        // Matched by the subtraction of 5 in EnemyDefeat, so a defeated B boss leaves the counter
        // as it found it.
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss + 5f;
        
        // These calls change layer collisions for the whole scene's physics, not just for this
        // boss.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(9, 13, true);
        BossMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2 (transform.position.x, transform.position.y);
        
        // Statics outlive scene loads, so a stale true here would block attacks, hits or the
        // defeat reward of a new boss.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        
        randomHide = 0;
        // FindGameObjectWithTag returns null without a Player, and reading .transform then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        BossMaxHP();
        actualHP = MaxHP;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // HP is full at this point, so the ratio is 1 and the bar starts full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        
        playerPos = Vector2.Distance (player.position, rb2D.position);
        
        // The pattern choice waits for the i == 1 window, for Attack to be false and for
        // PlayerScript.ToEvent to be 0.
        if (!Attack && PlayerScript.ToEvent == 0 && i == 1)
        {
            Attacking();
        }

        EnemyMaxHPtext.text = MaxHP.ToString();
        
        BossHPController();
        
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 2f);
        
        // A new coroutine is started every step, yet it returns at once unless i is 0.
        StartCoroutine(RandomizeDrop());

        RandomizeHide();
    }

    void Attacking()
    {
        Attack = true;
      
        // The result ranges from 0 to length − 1. CanAttack frees Attack at 1.5 s for patterns 0
        // to 2, but pattern 3 only frees it at the end of BossCHide.
        int randomAttack = UnityEngine.Random.Range(0, SelectAttack.Length);
        
        if (randomAttack == 0)
        {
            StartCoroutine(CanAttack());
            StartCoroutine(ProjectilA());
        }

        if (randomAttack == 1)
        {
            StartCoroutine(CanAttack());
            StartCoroutine(ProjectilB());
        }
        if (randomAttack == 2)
        {
            Instantiate(ProjectilBPrefab, ProjectilBSpawn.position, ProjectilBSpawn.rotation);
            StartCoroutine(CanAttack());
        }
        if (randomAttack == 3)
        {
            StartCoroutine(BossCHide());
        }
    }

    private void RandomizeHide()
    {
        int randomTimeHide = UnityEngine.Random.Range (0, timeHide.Length);
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    
    /// <summary>
    /// Collider and sprite are off from 0.8 s to 3.8 s, so bullets pass without a hit; Attack
    /// clears at 6.1 s.
    /// </summary>
    IEnumerator BossCHide()
    {
        animator.SetBool("Hide", true);
        yield return new WaitForSeconds(0.8f);
        Colaider.enabled = false;
        spriteRenderer.enabled = false;
        yield return new WaitForSeconds(3f);
        spriteRenderer.enabled = true;
        animator.SetBool("UnHide", true);
        yield return new WaitForSeconds(0.8f);
        animator.SetBool("UnHide", false);
        animator.SetBool("Hide", false);
        Colaider.enabled = true;
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }

    /// <summary>
    /// Left, right, left, right, left, right at 0.3 s intervals; last shot at 1.5 s, Attack cleared
    /// at 3.0 s.
    /// </summary>
    IEnumerator ProjectilA()
    {
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        yield return new WaitForSeconds(0.3f);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    
    /// <summary>
    /// Both spawns fire together three times, 0.6 s apart; the coroutine finishes at 2.7 s.
    /// </summary>
    IEnumerator ProjectilB()
    {
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(.6f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(.6f);
        Instantiate(ProjectilLeftPrefab, ProjectilLeftSpawn.position, ProjectilLeftSpawn.rotation);
        Instantiate(ProjectilRightPrefab, ProjectilRightSpawn.position, ProjectilRightSpawn.rotation);
        yield return new WaitForSeconds(1.5f);
        Attack = false;
    }
    
    /// <summary>
    /// Cycle timing: 1 s with i at 0, 1 s at 1, 2 s at 2, so the attack window reopens about every
    /// 4 s.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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

       // Hits are ignored during the 0.1 s OutOfKnockBack block, which limits damage to one hit
       // per 0.1 s even under a stream of bullets.
       if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
       {
           colPos = col.transform;
           Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
           DownHP();
           CheckHP();
           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());
       }
    }
    
    public void DownHP()
    {
        // At level 10, PLDamage is 20.5, so a 1058-HP boss (level 10 bracket: 21 × 15 + 683 = 998)
        // falls after 49 hits.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // HP is not clamped yet, so overkill leaves it negative here; the sound plays only on
        // non-lethal hits.
        if (actualHP <= 0)
        {
            
            // EnemyDefeat is queued only once, after a 0.1 s delay.
            if (!enemyDefeated)
            {
                enemyDefeated = true;
                Invoke("EnemyDefeat", 0.1f);
            }
            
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
    /// MoveTowards with 100 × fixed step (2 units at 0.02 s) covers the whole 0–1 fill range, so
    /// the bar snaps to the target; HP is then held within 0..MaxHP.
    /// </summary>
    private void BossHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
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
    
    /// <summary>
    /// Rewards 300 experience and 1700 points and returns 5 to the stage counter.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        PlayerScript.LevelExp = PlayerScript.LevelExp + 300f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 1700f;
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss - 5f;
    }
    
    /// <summary>
    /// Each bracket computes (2L + 1) × multiplier + base + 3: level 4 gives 9 × 5 + 803 = 848,
    /// level 20 gives 41 × 25 + 843 = 1868, and level 30 gives 61 × 50 + 753 = 3803.
    /// </summary>
    void BossMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2 + 1) - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 800 + 3;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 10 + 740 + 3;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 15 + 680 + 3;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 620 + 3;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 25 + 840 + 3;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 50 + 750 + 3;
        }
    }
    
    /// <summary>
    /// Two static flags with different lifetimes: 0.1 s for the hit block and 0.3 s for
    /// EnemyKnockBack.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flash cycle of 0.2 s in all: reduced blue, then partial transparency, then plain white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color black = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = black;
        yield return new WaitForSeconds(0.1f);
        Color green = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = green;
        yield return new WaitForSeconds(0.1f);
        Color white = new Color(1, 1, 1, 1);
        spriteRenderer.color = white;
    }

    /// <summary>
    /// Editor gizmos for the vision, close and attack ranges.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
