/*
 * Runs one ranged enemy. On spawn it sizes its health from the player's level. Each physics step
 * it chases the player inside rangePersecution, flags whether the player is in attack range, turns
 * to face the player and eases its health bar toward the stored ratio. Trigger hits subtract
 * damage chosen by the projectile's tag, then start a short knockback window and a colour flash,
 * and CheckHP schedules EnemyDefeat once health reaches zero. Defeat adds experience and score to
 * the player's static fields, and may drop an orb depending on the 0→1→2→0 counter that
 * RandomizeDrop steps on a timer.
 */
using System.Runtime.ExceptionServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class E01V3FScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    public float enemySpeed = 2.5f;

    /// <summary>
    /// EnemyHPController clamps actualHP to the range 0..MaxHP every step. MaxHP must be nonzero,
    /// because every ratio passed to RefreshHP divides by it.
    /// </summary>
    public float actualHP, MaxHP;

    float inicialSpeed = 2f;
    /// <summary>
    /// Fill rate of the health bar per second. With a 0.02 s step it moves 2 units, which is more
    /// than the whole 0..1 range, so the bar reaches its target in a single step.
    /// </summary>
    float speed = 100f;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Drop phase counter stepped by RandomizeDrop; EnemyDefeat spawns the orb only while it is 2.
    /// </summary>
    int i;

    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Holds the distance to the player, not a position, and is refreshed each physics step.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the other
    /// flags belong to each enemy, so a hit knocks back and blocks hits on that enemy only.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    
    /// <summary>
    /// Target fill ratio, set by RefreshHP and chased by EnemyHPController.
    /// </summary>
    float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // This is a global physics setting: every object on layers 9 and 10 stops colliding with
        // the other layer, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP/MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // The last assignment wins, so the bar starts at actualHP/MaxHP, which is 1 because
        // actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        
        RefreshHP(actualHP/MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1); 
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback freezes the chase by zeroing the step size that MoveTowards uses below.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // The chase pauses while the enemy is knocked back, during an attack cycle, or while
        // PlayerScript.ToEvent is nonzero. MovePosition moves the body through physics by at most
        // enemySpeed × step per call, e.g. 2.5 × 0.02 = 0.05 units.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else{
            enemySpeed = 2.5f;
        }

        // Inside rangeAttack with no event gives true, and beyond rangeAttack gives false. The
        // last branch runs only at exactly rangeAttack or during an event, so during an event with
        // the player between rangeClose and rangeAttack, OnRange keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Scale x is 1 when the player is to the left and -1 when to the right, and the sign of
        // the canvas x scale follows the flip. At equal x nothing changes.
        if (player.position.x < transform.position.x)
		{
			transform.localScale= new Vector3(1,1,1);
            faceLeft =  true;
            CanvasE.transform.localScale = new Vector3 (0.2f,0.2f, 1f);
		}
        else if (player.position.x > transform.position.x)
		{
			transform.localScale= new Vector3(-1,1,1);
            faceLeft =  false;
            CanvasE.transform.localScale = new Vector3 (-0.2f,0.2f, 1f);
		}

        // A new RandomizeDrop starts every step; any run that finds i nonzero ends at once.
        StartCoroutine(RandomizeDrop());

        int rndom = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and a second 0.5 s later through Invoke. Invoke finds
    /// SpawnProjectil by name, so renaming that method stops the second shot.
    /// </summary>
    void Attacking()
    {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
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
    /// CanMove returns after 0.5 s. Attack blocks the chase in FixedUpdate and clears after 3 s in
    /// total, so a new attack can start at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts with i at 0 sets i to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s.
    /// An orb therefore drops if the enemy dies between the 2 s and 4 s marks of that cycle.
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
        // Gatling hits place particles at the bullet itself and are blocked by EnemyKnockBack,
        // which lasts 0.3 s. The other tags use PointImpact and the 0.1 s EnemyOnKnockBack window.
        if( col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform; 
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // A collider has one tag, so at most one of these blocks runs per contact.
        if( col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if( col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation );
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        
    }

  

    /// <summary>
    /// Base hit. PLDamage is 10.5 at level 5, so a 27 HP enemy takes three plain bullets (10.5, 21,
    /// 31.5).
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Grenade and Splash damage is fixed, so at level 5 (27 HP) a single grenade of 28 defeats the
    /// enemy.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 28;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Tagged bullets add a flat bonus to PLDamage: +9 for B and C, +7 for D, +5 for E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }
    
    /// <summary>
    /// Health at or below zero schedules EnemyDefeat after 0.1 s instead of destroying the enemy at
    /// once. Only hits the enemy survives play the damage sound. enemyDefeated is static, so
    /// resetting it here affects every instance.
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

    /// <summary>
    /// Runs each physics step. The clamps correct actualHP after RefreshHP has already received the
    /// unclamped ratio.
    /// </summary>
    void EnemyHPController()
	{
		if(EnemyHPBarr.fillAmount != actualState)
		{
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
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

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run. Each defeat adds 15 experience and 10 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Nothing here changes DropRecovery, so its inspector value decides the recovery drop.
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 10;
    }

    /// <summary>
    /// PLDamage = level × 2 + 0.5, e.g. 10.5 at level 5. MaxHP = (PLDamage + 0.5) × 2 + 5, e.g. 27
    /// at level 5 and 47 at level 10. At any other level MaxHP keeps its inspector value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = PLD * 2 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage +0.5f) * 2 +5;
        }

    }
    

    /// <summary>
    /// One hit opens two windows. EnemyOnKnockBack lasts 0.1 s and stops movement and most hits;
    /// EnemyKnockBack lasts 0.3 s and stops gatling hits.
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
    /// Flashes pale yellow for 0.1 s, then white at about 70% alpha (180/255) for 0.1 s, then
    /// returns to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorBlanco = new Color (1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = colorBlanco;
        yield return new WaitForSeconds (.1f);
        Color enemyColor = new Color (255f/255f, 255f/255f, 255f/255f, 180f/255f);
        spriteRenderer.color = enemyColor;
        yield return new WaitForSeconds (.1f);
        Color enemyAlfa = new Color (1f, 1f, 1f, 1);
        spriteRenderer.color = enemyAlfa;
    }

    /// <summary>
    /// Draws editor-only wire circles for four of the ranges.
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
