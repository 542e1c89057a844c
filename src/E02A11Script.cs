/*
 * Drives a 2D enemy that chases the player, fires projectiles while the player is within range,
 * takes damage from tagged trigger hits and removes itself once its health is gone. Start derives
 * health and a damage unit from the player's level and fills the health bar. After that,
 * FixedUpdate runs on every physics step: it measures the distance to the player, moves toward it,
 * updates OnRange and facing, and calls Attacking. OnTriggerEnter2D sends each hit through a
 * DownHP variant and then CheckHP, which schedules EnemyDefeat at zero health or below. Knockback,
 * attack cooldown, hit flash and the drop timer run as coroutines that change shared fields after
 * fixed delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E02A11Script : MonoBehaviour 
{
    /// <summary>
    /// Found by tag in Start and read on every FixedUpdate for the distance, the chase target and
    /// the facing.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Lowered by the DownHP methods; EnemyHPController clamps it into 0..MaxHP on the next physics
    /// step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// The default of 7 is replaced in Start by the level-based value from EnemyMaxHP.
    /// </summary>
    public float MaxHP = 7;
    public float enemyStandardSpeed = 2.5f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Stepped 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat spawns the orb only while it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns DropRecoveryPrefab only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Holds the distance to the player rather than a position, and is recomputed each physics
    /// step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Read only by OnDrawGizmos in this class.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    /// <summary>
    /// Chasing happens only at or inside this distance; rangeAttack sets OnRange and rangeClose
    /// selects closeSpeed.
    /// </summary>
    public float rangePersecution = 6.5f;

    private float inicialSpeed = 2;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class reads and writes the
    /// same values. The other flags belong to each enemy, so its knockback or attack affects only it.
    /// </summary>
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

    /// <summary>
    /// Both are set by EnemyMaxHP; PLDamage is the base amount that each plain player bullet
    /// removes.
    /// </summary>
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction stored by RefreshHP; EnemyHPController eases the bar toward it.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Fill change allowed per second. At a 0.02 s step this allows a change of 2, which is more
    /// than the whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;

    public Transform CanvasPos;
    /// <summary>
    /// Repositioned each step to 1 unit above CanvasPos.
    /// </summary>
    public GameObject CanvasE;

    private void Start () 
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            // Example: the default speed of 2.5 becomes 1.5.
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        // Turns off collisions between physics layers 9 and 10 for the whole physics world, not
        // only for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
       
        PLD = PlayerScript.PlayerLevel;
        // Must run before the next line so that health starts full at the level-scaled maximum.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so spawning any instance resets the flag for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Requires an object tagged Player; without one the lookup returns null and reading
        // .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP here, so the bar starts at 1. RefreshHP stores the same fraction
        // as the target, which leaves nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
       
        // Refreshed every step, so the text follows MaxHP if it changes.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chosen before the movement, so this is the speed the chase below uses.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }

        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Chases only within rangePersecution, outside knockback and attack cooldown, and while
        // PlayerScript.ToEvent is 0. MoveTowards never overshoots and moves at most enemySpeed *
        // deltaTime, for example 2.5 * 0.02 = 0.05 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack != true && Attack != true && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // If ToEvent is not 0 and the player is between rangeClose and rangeAttack, or exactly at
        // rangeAttack, no branch runs and OnRange keeps its last value. Attacking checks ToEvent
        // itself, so no shot fires then.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }

        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        } 

        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }
        
        // The x scale is positive when the player is to the left or level in x, and negative when
        // the player is to the right. faceLeft is static, so it holds the result of whichever
        // instance ran last.
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        // A new RandomizeDrop starts on every physics step; one that starts while i is not 0 ends
        // at once.
        StartCoroutine(RandomizeDrop());
    }
    
    /// <summary>
    /// Fires once now and once 0.5 s later. It sets Attack, which stops chasing and further
    /// volleys, and CanAttack clears Attack 3 s later, so volleys come at most every 3 s.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack != true && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by name, so this string must match SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    
    /// <summary>
    /// Sets CanMove back to true after 0.5 s and clears Attack 2.5 s after that, 3 s from the
    /// start.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Once entered with i at 0, every nested check is true: i becomes 1 after 1 s, 2 after 2 s,
    /// and 0 again after 4 s. A defeat in the last 2 s of that cycle therefore drops an orb.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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

    /// <summary>
    /// A collider has one tag, so at most one branch runs per hit. Gatling hits are gated by
    /// EnemyKnockBack, which lasts 0.3 s, and spawn particles at the bullet; every other tag is
    /// gated by EnemyOnKnockBack, which lasts 0.1 s, and uses PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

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
 
    /// <summary>
    /// Each variant subtracts its amount and passes the new fraction to RefreshHP before
    /// EnemyHPController clamps actualHP, so the fraction can go below 0.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Fixed amounts, 25 here and 15 in DownHPS, unlike the level-scaled bullet damage.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// DownHPb to DownHPe add 2, 3, 5 and 6 to PLDamage; at level 1 that gives 4.5 to 8.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage is 2 * level + 0.5, and MaxHP is (PLDamage + 0.5) * k + 1, where k is 3 below level
    /// 20, 2 from 20 to 24 and 1 from 25. Level 1 gives 2.5 and 10, so four plain bullets defeat
    /// the enemy. Level 19 gives 118, level 20 gives 83 and level 25 gives 52.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2 + 1) - 0.5f;
        
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3 + 1);
        }
        
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3 + 1);
        } 
        
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3 + 1);
        }
        
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3 + 1);
        }
        
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2 + 1);
        }
        
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1 + 1);
        }
    }
    
    /// <summary>
    /// Schedules EnemyDefeat 0.1 s after a hit that brings health to 0 or below; otherwise it plays
    /// the damage sound, so the lethal hit plays no sound here.
    /// </summary>
    public void CheckHP()
	{
        enemyDefeated = false;

		if (actualHP <= 0)
		{
            Invoke("EnemyDefeat", 0.1f);
		}
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
	}
	
	/// <summary>
	/// Stores only the target; the bar moves on the next FixedUpdate.
	/// </summary>
	public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping runs on each step after damage, so actualHP ends up within 0..MaxHP.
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
	/// Destroy takes effect at the end of the frame, so the spawns and the static rewards below
	/// still run: 15 LevelExp and 12 LevelPoints.
	/// </summary>
	public void EnemyDefeat()
	{
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position,SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position,SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s, which stops the chase and blocks most bullet tags;
    /// EnemyKnockBack lasts 0.3 s and blocks only Gatling hits.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite for 0.1 s, makes it translucent for 0.1 s, then restores opaque white,
    /// overwriting any color set in the meantime.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color onDamage = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = onDamage;
        yield return new WaitForSeconds(0.1f);
        Color fade = new Color(1,1,1, 0.7058824f);
        spriteRenderer.color = fade;
        yield return new WaitForSeconds(0.1f);
        Color NormalColor = new Color (1,1,1,1);
        spriteRenderer.color = NormalColor;
    }

    /// <summary>
    /// Runs in the editor only and draws all four ranges in green around the enemy.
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
