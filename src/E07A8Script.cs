/*
 * Runs one stationary enemy that turns toward the player. On each physics step it updates its
 * floating health bar, fires when the player is within rangeAttack, and advances a timed drop
 * phase. Hits arrive through OnTriggerEnter2D, which picks a damage method by collider tag;
 * CheckHP then either plays the hurt sound or schedules EnemyDefeat. Damage methods only write
 * actualHP and the target fill actualState, and EnemyHPController later moves the bar toward that
 * target and clamps HP. Start must run EnemyMaxHP before copying MaxHP into actualHP, because both
 * HP and per-hit damage are derived from PlayerScript.PlayerLevel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stationary enemy that faces the player, fires a projectile on a two-second cooldown, and takes
/// damage scaled to the player's level. The static flags below are shared by every instance of this
/// class; each enemy keeps its own cooldown and hit window.
/// </summary>
public class E07A8Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    // Other Variables
    //DropCheck
    private int i;
    /// <summary>
    /// EnemyDefeat compares this with 1 to decide whether to spawn DropRecoveryPrefab. This class
    /// never assigns it.
    /// </summary>
    public float DropRecovery;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Maximum change of the bar fill per second. At a 0.02 s fixed step this is 2 per step, which
    /// exceeds the whole 0..1 range, so the bar reaches its target in a single step.
    /// </summary>
    private float speed = 100f;
    public float rangeVision = 6f; 
    public float rangeClose = 1f; 
    public float rangeAttack = 2f; 
    /// <summary>
    /// Inspector default only, because Start overwrites it through EnemyMaxHP.
    /// </summary>
    public float MaxHP = 29f;
    public float[] RandomDrop;

    // Internal Variables
    private Transform player;
    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same flag and it holds whatever the last updated enemy
    /// set.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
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
    /// <summary>
    /// Static and shared by all instances. In this class, Start and CheckHP only ever set it to
    /// false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// Set by OutOfKnockBack. EnemyOnKnockBack blocks most projectile tags for 0.1 s, and
    /// EnemyKnockBack blocks the Gatlingun tag for 0.3 s.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    //RPG State
    public float PLD;
    /// <summary>
    /// Damage of one plain Bullet, derived from player level in EnemyMaxHP. The lettered bullets
    /// add a fixed bonus to it.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr. RefreshHP writes it and EnemyHPController approaches
    /// it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    private void Start()
    {

        PLD = PlayerScript.PlayerLevel;
        // Must precede the actualHP assignment, since MaxHP is only final after this call.
        EnemyMaxHP();
        // Turns off contacts between physics layers 9 and 10 for the whole scene, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Replaces any Inspector-assigned rb2D with this object's own component, which FixedUpdate
        // uses for the distance check.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        // Throws if no object is tagged Player, because the lookup then returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The net effect of the fill lines below is that the bar ends at actualHP / MaxHP, which
        // is 1, and actualState is also 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        // Rewritten every physics step, so the label always shows the level-based MaxHP.
        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController();
        
        // Keeps the enemy's canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
   

        // Distance is measured from the Rigidbody2D position rather than the transform.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // If player is within allowed attack distance, enemy starts attacking
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0) {
            // Runs at most once per two seconds, because Attacking sets Attack and only CanAttack
            // clears it. It also requires PlayerScript.ToEvent to be 0.
            Attacking();

        }

        //Enemy will face towards player 
        if (player.position.x < transform.position.x)
        {
            // Only the left branch sets scales; the right branch changes faceLeft alone. When the
            // x values are equal, nothing changes.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        //Droparator
        StartCoroutine(RandomizeDrop());
        // The integer Random.Range excludes its upper bound, so rand is an index from 0 to Length
        // - 1. An empty array gives Range(0, 0), which returns 0. RandomizeDrop is started again
        // on every physics step just above.
        int rand = UnityEngine.Random.Range (0, RandomDrop.Length);
        test = rand;

    }

    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        // The projectile takes ProjectilSpawn's rotation, so any aiming comes from that transform.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack()); //Short pause before enemy attacks again
    }

    IEnumerator CanAttack ()
    {
        // CanAttack is the only place that clears Attack, two seconds after Attacking set it.
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // i is checked only on entry, so runs started while i is 1 or 2 end at once. From 0, i
        // becomes 1 after 1 s, then 2 after 2 s, then 0 after 4 s. Runs started during the same
        // second overlap and repeat the same writes.
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }


    // Collition Enemy with Player
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatlingun
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatlingun hits use the longer 0.3 s EnemyKnockBack window, and the particles spawn
            // at the bullet rather than at PointImpact.
            colPos = col.transform;
            //Si no hacemos esto. El la explosion del impacto se movera junto a la bala.
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        // The tags are tested with separate ifs, but OutOfKnockBack sets both flags before its
        // first yield. So no second branch can fire in the same call.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
     
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // BulletB to BulletE add 7, 9, 5 and 6 to PLDamage, while Grenade and Splash deal a
            // flat 20 and 18 regardless of level.
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }


        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

    }

    public void DownHP()
    {
        // At player level 3, PLDamage is 6.5, so three Bullet hits take 29 HP down to 9.5. HP can
        // drop below zero here, because clamping happens later in EnemyHPController.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // A Grenade (20) plus a Splash (18) is enough to defeat a 29 HP enemy: 29 - 20 - 18 = -9.
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 18f;
        RefreshHP(actualHP / MaxHP);
    }


    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }


    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6f);
        RefreshHP(actualHP / MaxHP);
    }



    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // At level 3, PLDamage = 3 * 2 + 1 - 0.5 = 6.5.
        PLDamage =  ((PLD * 2) + 1) - 0.5f;

        // This script adds the player values to the enemy
        if (PlayerScript.PlayerLevel < 5)
        {
            // Every level band uses this same formula, which works out to MaxHP = 4 * level + 17.
            // At level 3 it gives (6.5 + 0.5) * 2 + 15 = 29.
            MaxHP =((PLDamage + 0.5f) * (2)) + 15;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * (2)) + 15;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * (2)) + 15;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * (2)) + 15;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * (2)) + 15;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * (2)) + 15;
        }

    }


    public void CheckHP()
    {
        // Resets the shared static flag on every hit.
        enemyDefeated = false;
        
        if (actualHP <= 0)
        {
            // Defeat runs 0.1 s later. Any hit accepted during that delay reaches this check
            // again, because HP stays at or below zero.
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
        // Only records the target; the bar itself moves in EnemyHPController on later physics
        // steps.
        actualState = healthPercentage;
    }


    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime *  speed);
        }

        // Damage has already passed its ratio to RefreshHP before this clamp, so actualState can
        // be negative. Image.fillAmount clamps itself to 0..1.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP; //To prevent HP from getting bigger
        }

        if (actualHP < 0)
        {
            actualHP = 0; //To prevent HP from getting in negative values
        }

    }

    // Enemy Defeated
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //DropCheck
        if (i == 2)
        {
            // The orb drops only if the drop phase is 2 at the moment of defeat, so the outcome
            // depends on timing.
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }



        // Each defeat awards 15 experience and 12 score.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 12;


    }

    IEnumerator OutOfKnockBack()
    {
        // Both flags are already true when StartCoroutine returns to OnTriggerEnter2D, since they
        // are set before the first yield.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // The enemy is tinted for 0.1 s, then shown as partly transparent white for 0.1 s, then
        // opaque white. Overlapping runs from rapid hits all end on opaque white.
        Color Hit = new Color(1f, 1f, (0.6666667f), 1f);
        spriteRenderer.color = Hit;
        yield return new WaitForSeconds(0.1f);
        Color NotHit = new Color(1f, 1f, 1f, (0.7058824f));
        spriteRenderer.color = NotHit;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = Normal;
    }

    //DEBUGGING
    private void OnDrawGizmos()  //Draws circle around enemys
    {
        // Drawn in the editor only. Within this class, only rangeAttack affects behaviour;
        // rangeVision and rangeClose are just drawn.
        Gizmos.color = Color.green;
        //draw vision range circle around enemy
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        //Draws melee range circle around enemy
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        //Draws attack range circle around enemy
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
