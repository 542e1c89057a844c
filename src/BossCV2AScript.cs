/*
 * Runs a boss that, on a timed cycle, fires projectile patterns or hides, takes damage from player
 * bullets and pays out rewards when its HP reaches zero. Start sizes HP from the player's level
 * and raises StageBossCV2Script.CanSpawnBoss, which EnemyDefeat lowers again. Each FixedUpdate
 * steps the cycle counter i through RandomizeDrop, and when i is 1 and no attack is running,
 * Attacking picks a pattern. A hit runs DownHP (which calls RefreshHP), then CheckHP, and
 * BossHPController eases the bar toward the new ratio. Attack, enemyDefeated and both knockback
 * flags are static, so all instances of this class share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossCV2AScript : MonoBehaviour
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
    /// Cycle counter that RandomizeDrop steps 0 → 1 → 2 → 0; FixedUpdate lets an attack start only
    /// while it is 1.
    /// </summary>
    int i = 0;
    
    public float rangeVision = 5f;
    public float rangeClose = 2f;
    public float rangeAttack = 2f;

    float inicialSpeed = 2f;

    float speed = 100f;

    public float playerPos;

    /// <summary>
    /// True from the moment Attacking picks a pattern until a coroutine clears it.
    /// </summary>
    public static bool Attack;

    public float actualHP;
    public float MaxHP;
    public static bool enemyDefeated;
    public static bool EnemyOnKnockBack;
    public static bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// Only its length is read: Attacking draws an index below it, and only indexes 0 to 3 start a
    /// pattern.
    /// </summary>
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
        // EnemyDefeat subtracts the same 2, so the counter returns to its earlier value once this
        // boss is beaten.
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss + 2f;
        
        // IgnoreLayerCollision edits the global collision matrix, so these layer pairs stop
        // colliding for every object, not only this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        Physics2D.IgnoreLayerCollision(9, 13, true);
        BossMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2 (transform.position.x, transform.position.y);
        
        // Statics keep their values across scene loads, so they are reset here; a leftover
        // enemyDefeated of true would stop CheckHP from queuing EnemyDefeat.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        
        randomHide = 0;
        // Throws if no object carries the Player tag, because .transform is read from a null
        // result.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        BossMaxHP();
        actualHP = MaxHP;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP equals MaxHP here, so the bar starts full, and RefreshHP makes 1 the target
        // that BossHPController eases toward.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        
        playerPos = Vector2.Distance (player.position, rb2D.position);
        
        // i stays 1 for about a second per cycle, so an attack can start in any fixed step of that
        // window once Attack is false.
        if (!Attack && PlayerScript.ToEvent == 0 && i == 1)
        {
            Attacking();
        }

        EnemyMaxHPtext.text = MaxHP.ToString();
        
        BossHPController();
        
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 2f);
        
        // Started every fixed step, but RandomizeDrop only acts when it finds i at 0.
        StartCoroutine(RandomizeDrop());

        RandomizeHide();
    }

    void Attacking()
    {
        // Set first so the next fixed step cannot start a second pattern.
        Attack = true;
      
        // Integer Random.Range excludes its upper bound. Patterns 0 and 1 also run CanAttack,
        // which clears Attack at 1.5 s, before ProjectilA ends (3.0 s) or ProjectilB ends (2.7 s).
        // Pattern 3 keeps Attack set for the whole 6.1 s hide.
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
    /// Takes 0.8 s to hide, then stays invisible with the collider off for 3 s so no hits register,
    /// takes 0.8 s to unhide, and clears Attack 1.5 s later: 6.1 s in all.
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
    /// Six shots that alternate left and right spawns 0.3 s apart, from 0 to 1.5 s, then Attack
    /// clears at 3.0 s.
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
    /// Paired left-right shots at 0, 0.6 and 1.2 s; Attack clears at 2.7 s.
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
    /// Sets i to 1 after 1 s, to 2 a second later and back to 0 after 2 s more, so the i == 1
    /// window comes round about every 4 s. The nested checks always pass because i was just
    /// assigned.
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
    
    /// <summary>
    /// Only a bullet tagged BulletGatlingun hurts the boss, and only while EnemyOnKnockBack is
    /// false; OutOfKnockBack holds that flag for 0.1 s, so at most one hit counts per 0.1 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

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
    
    /// <summary>
    /// PLDamage comes from BossMaxHP as 2 × player level + 0.5, e.g. 6.5 at level 3.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Runs right after DownHP, before BossHPController clamps HP, so it sees negative values;
    /// anything at or below 0 counts as a defeat.
    /// </summary>
    public void CheckHP()
    {
        if (actualHP <= 0)
        {
            
            // Defeat rewards arrive 0.1 s later. enemyDefeated keeps EnemyDefeat from being queued
            // more than once.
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
    /// In FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 s the bar can move 100 × 0.02 =
    /// 2 per step, more than its 0–1 range, and reaches its target in one step. HP is then clamped
    /// to 0..MaxHP.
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
    /// Adds 300 experience and 1700 points and undoes the +2 from Start.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        PlayerScript.LevelExp = PlayerScript.LevelExp + 300f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 1700f;
        StageBossCV2Script.CanSpawnBoss = StageBossCV2Script.CanSpawnBoss - 2f;
    }
    
    /// <summary>
    /// PLDamage + 0.5 is 2L + 1 for player level L, and each bracket picks a multiplier and a base.
    /// Level 3 gives 7 × 5 + 803 = 838 HP, about 129 hits of 6.5. Level 12 gives 25 × 15 + 683 =
    /// 1058, and level 25 gives 51 × 50 + 753 = 3303.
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
    /// EnemyKnockBack stays true for 0.3 s in all, 0.2 s longer than the hit block.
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
    /// Hit flash: reduced blue for 0.1 s, then full colour at about 0.71 alpha for 0.1 s, then
    /// opaque white.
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
    /// Editor-only outlines of the three range fields; rangeClose and rangeAttack both default to
    /// 2, so those circles overlap.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
