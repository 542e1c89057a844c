/*
 * Runs a 2D enemy that pursues the player, shoots projectile pairs when close enough, loses health
 * to tagged trigger hits and destroys itself at zero health. Start computes a level-based maximum
 * health and damage unit and sets the health bar full. Then, on each physics step, FixedUpdate
 * measures the distance to the player, moves toward it, sets OnRange and facing, and calls
 * Attacking. Each hit in OnTriggerEnter2D goes through a DownHP variant and then CheckHP, which
 * schedules EnemyDefeat once health is used up. Coroutines handle knockback, attack cooldown, the
 * hit flash and the drop timer by changing fields after fixed delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E02A12Script : MonoBehaviour 
{
    /// <summary>
    /// Looked up by tag in Start; every FixedUpdate reads it for the distance, the chase target and
    /// the facing.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Reduced by the DownHP methods and kept within 0..MaxHP by EnemyHPController on the following
    /// step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Start overwrites the default of 7 with the level-based result of EnemyMaxHP.
    /// </summary>
    public float MaxHP = 7;
    public float enemyStandardSpeed = 2.5f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// RandomizeDrop cycles it through 0, 1, 2 and back to 0; EnemyDefeat drops the orb only when
    /// it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// DropRecoveryPrefab spawns on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// A distance rather than a position, recalculated on every physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Used only by OnDrawGizmos in this class.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    /// <summary>
    /// The enemy chases only within this distance; rangeAttack drives OnRange and rangeClose
    /// switches to closeSpeed.
    /// </summary>
    public float rangePersecution = 6.5f;

    private float inicialSpeed = 2;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all instances of this class; the other
    /// flags are per instance. The statics are separate from those of E02A11Script.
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
    /// Filled in by EnemyMaxHP; PLDamage is the base loss per plain player bullet.
    /// </summary>
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fraction RefreshHP stores and EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Fill change per second. With a 0.02 s step the allowed change is 2, which exceeds the whole
    /// 0..1 range, so the bar lands on its target in a single step.
    /// </summary>
    private float speed = 100;

    public Transform CanvasPos;
    /// <summary>
    /// Placed each step 1 unit above CanvasPos.
    /// </summary>
    public GameObject CanvasE;

    private void Start () 
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            // For instance, 2.5 drops to 1.5.
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        // Disables collisions between layers 9 and 10 for the entire physics world, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
       
        PLD = PlayerScript.PlayerLevel;
        // Has to come first so that actualHP starts equal to the level-scaled maximum.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so starting any instance of this class resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // An object tagged Player must exist; otherwise the lookup gives null and accessing
        // .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        // Because actualHP equals MaxHP here, the fill is 1. The target passed to RefreshHP
        // matches it, so there is nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
       
        // Rewritten every step so the label tracks MaxHP.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Decided before moving, so the chase below uses this speed.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }

        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Moves only within rangePersecution, when not knocked back or cooling down from an
        // attack, and while PlayerScript.ToEvent is 0. MoveTowards stops at the target and moves
        // at most enemySpeed * deltaTime, for example 2.5 * 0.02 = 0.05 units.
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

        // When ToEvent is nonzero with the player between rangeClose and rangeAttack, or exactly
        // at rangeAttack, none of the branches runs and OnRange stays as it was. Attacking
        // rechecks ToEvent, so nothing is fired.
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
        
        // The x scale is 1 if the player is to the left or level in x, and -1 if the player is to
        // the right. The static faceLeft reflects the last instance to run.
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

        // Every physics step launches another RandomizeDrop; any that launches while i is not 0
        // finishes immediately.
        StartCoroutine(RandomizeDrop());
    }
    
    /// <summary>
    /// Spawns one projectile immediately and one 0.5 s later. Setting Attack halts chasing and new
    /// volleys until CanAttack resets it 3 s later, so at most one volley comes every 3 s.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack != true && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by its name, so the string has to match SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    
    /// <summary>
    /// Restores CanMove to true after 0.5 s and resets Attack after another 2.5 s, 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Entered only with i at 0, after which all nested checks hold: i is 1 after 1 s, 2 after 2 s
    /// and 0 after 4 s. Dying during the final 2 s of the cycle drops the orb.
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
    /// Each collider carries a single tag, so no more than one branch runs per call. Gatling hits
    /// wait on EnemyKnockBack, which lasts 0.3 s, and place particles at the bullet; the other tags
    /// wait on EnemyOnKnockBack, which lasts 0.1 s, and use PointImpact.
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
    /// Every variant subtracts and hands the fraction to RefreshHP before actualHP is clamped, so a
    /// negative fraction is possible.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Flat damage of 25 here and 15 in DownHPS, independent of level.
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
    /// DownHPb through DownHPe add 2, 3, 5 and 6 to PLDamage, which is 4.5 to 8.5 at level 1.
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
    /// PLDamage = 2 * level + 0.5, and MaxHP = (PLDamage + 0.5) * k + 1, with k of 3 under level
    /// 20, 2 for levels 20 to 24 and 1 from 25. At level 1 the values are 2.5 and 10, so four plain
    /// hits defeat the enemy. Level 19 yields 118, level 20 yields 83 and level 25 yields 52.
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
    /// At 0 health or below, EnemyDefeat runs 0.1 s later; any other hit plays the damage sound, so
    /// no sound plays here for the final hit.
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
	/// Only records the target; the visible bar changes on the next FixedUpdate.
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

        // Runs every step after damage, which keeps actualHP between 0 and MaxHP.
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
	/// Destroy is deferred to the end of the frame, so the effects, drops and static rewards of 15
	/// LevelExp and 12 LevelPoints below still happen.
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
    /// EnemyOnKnockBack is set for 0.1 s, halting the chase and most bullet tags; EnemyKnockBack is
    /// set for 0.3 s and gates only Gatling hits.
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
    /// Tints the sprite for 0.1 s, fades it to partial transparency for 0.1 s, then sets it back to
    /// opaque white regardless of any color applied meanwhile.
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
    /// Editor-only helper that outlines the four ranges in green around the enemy.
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
