/*
 * Controls a ranged enemy that scales to the player: at start, PlayerScript.PlayerLevel fixes both
 * the damage each hit removes and the total health. Each physics step checks the player's distance
 * and side, shoots on a 2-second cooldown when in reach, cycles a drop timer, rolls a random
 * index, and moves the health bar canvas. A BulletGatlingun trigger lowers health, retargets the
 * bar and flashes the sprite. A lethal hit schedules EnemyDefeat, which destroys the object,
 * spawns particles and optional drops, and credits experience and points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same behaviour as E06C3V2Script, but with its own flags, so the two classes do not share
/// Attack or knockback state.
/// </summary>
public class E06C4V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Cycled by RandomizeDrop through 0, 1 and 2; the orb spawns at defeat only if it holds 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    /// <summary>
    /// Only Length is read: FixedUpdate stores an index in the range 0 to Length − 1 in test, and 1
    /// means the recovery item drops.
    /// </summary>
    public float[] RandomDrop;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    private float inicialSpeed = 2f;
    private float speed = 100f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;
    public float MaxHP;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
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
    public float test;
    
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Global physics setting: it turns off collisions between all objects on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2 (transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only while the player is to the left.
        if(playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0f && player.position.x < transform.position.x)
        {
            // CanAttack clears Attack 2 s after each shot, so projectiles leave at most once every
            // 2 seconds.
            Attacking();
        }
        if(player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if(player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        StartCoroutine(RandomizeDrop());
        animator.SetBool("Move", true);  
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1f);
        StartCoroutine(RandomizeDrop());
        // Random.Range with ints never returns its upper bound; with 2 entries, index 1 comes up
        // about half the time. It is rolled again every step, and the value at defeat decides the
        // drop.
        int randomValue = Random.Range (0, RandomDrop.Length);
        test = randomValue;
    }
    private void Attacking()
    {
        Attack = true;
       
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f); 
        Attack = false;
    }
    /// <summary>
    /// A full pass waits 1 s and sets i to 1, waits 1 s and sets 2, then waits 2 s and resets to 0;
    /// calls made while i is not 0 return without waiting.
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
        // Accepted hits start OutOfKnockBack, which blocks this branch for the next 0.1 s.
        if(col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,col.transform.position, col.transform.rotation);                
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "Player")
        {  
            _ = PlayerScript.OnHG;
                       
        }
    }

    /// <summary>
    /// Removes PLDamage and refreshes the bar target; at level 10, PLDamage is 19.5, so a full 362
    /// HP drops to 342.5, about 0.95 of the bar.
    /// </summary>
    public void DownHP()
    {
        actualHP -=  PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// On a lethal hit, EnemyDefeat is invoked after 0.1 s and no damage sound plays; otherwise
    /// soundDamage plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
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
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime *speed);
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
        // Destroy only completes at frame end, so everything after it in this method still
        // executes.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Exactly one reward applies: level 25 and above earns 25 exp and 29 points, lower levels
        // 18 exp and 15 points.
        if(PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29f;
        }
        if(PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15f;
        }
        if(GameStatusScript.OnStage == 1f)
        {
            Stage0Script.E07InStage = 1f;
        }
    }
    /// <summary>
    /// PLDamage is 2 × level − 0.5, and MaxHP is (PLDamage + 0.5) × multiplier + 2, with the
    /// multiplier falling 25, 20, 18, 15, 14, 12 by band. At level 10, PLDamage is 19.5 and MaxHP
    /// 20 × 18 + 2 = 362, which takes 19 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        
        PLDamage = (0.5f + (PLD * 2f)) - 1f;
        if(PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 25f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 20f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 18f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 15f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 14f) + 2f;
        }
        else if(PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 12f) + 2f;
        }
    }

    /// <summary>
    /// New hits are blocked for 0.1 s; EnemyKnockBack is released 0.2 s after that.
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
    /// Tints the sprite with lowered blue for 0.1 s, then shows it at about 70% alpha for 0.1 s,
    /// then restores opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

        Color newColor1 = new Color(1f, 1f, 0.6666667f);
        spriteRenderer.color = newColor1;

        yield return new WaitForSeconds(0.1f);

        Color newColor2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = newColor2;

        yield return new WaitForSeconds(0.1f);

        Color newColor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor3;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
