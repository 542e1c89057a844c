/*
 * Controls one enemy in a 2D Unity scene. On each physics step it follows the player inside
 * rangePersecution, faces them, shoots two projectiles when within rangeAttack, and moves its
 * health bar toward the stored health ratio. A trigger contact with a weapon tag removes a fixed
 * amount of HP, opens a brief knockback window that blocks more hits and the chase, flashes the
 * sprite, and then plays a hurt sound or schedules EnemyDefeat. EnemyDefeat spawns particles and
 * possible drops, adds experience and score to PlayerScript, and decrements the StageTimeScript
 * enemy count that Start incremented. The counter i, stepped by RandomizeDrop, controls the orb
 * drop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Chasing enemy that fires two projectiles when close, takes damage per weapon tag and drops loot
/// on defeat. The static flags below are shared by every instance of this class, so one enemy's
/// facing or defeat state is seen by all of them.
/// </summary>
public class E05CBV3Script : MonoBehaviour
{
    /// <summary>
    /// Chase speed. When the enemy-speed purchase flag is 1, Start subtracts 1, turning 3.5 into
    /// 2.5.
    /// </summary>
    public float standardSpeed = 3.5f;
    private Transform player;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    /// <summary>
    /// OnRange switches on below this distance, which allows Attacking to fire. With 2.5 here and
    /// rangeClose at 1, the enemy shoots from any point closer than 2.5 units while ToEvent is 0.
    /// </summary>
    public float rangeAttack = 2.5f;

    /// <summary>
    /// FixedUpdate moves the enemy only while the player is within this distance. Beyond 5 units it
    /// does not follow.
    /// </summary>
    public float rangePersecution = 5f;

    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;

    public float enemySpeed;
    public float closeSpeed;

	/// <summary>
	/// Drop-cycle counter set by RandomizeDrop and checked by EnemyDefeat. An orb appears only when
	/// it equals 2 at defeat.
	/// </summary>
	int i = 0; 


    /// <summary>
    /// The recovery item is spawned on defeat only when this equals 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;


    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    private float inicialSpeed = 2f;

    /// <summary>
    /// Bar easing rate per second. With a 0.02 s step the bar can move 2 per step, more than its
    /// 0..1 range, so it lands on the target in a single step.
    /// </summary>
    private float speed = 100f;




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
	
    /// <summary>
    /// Fill ratio the health bar is heading for. RefreshHP writes it and EnemyHPController
    /// approaches it.
    /// </summary>
    private float actualState;
	
	public Transform CanvasPos;
	
	public GameObject CanvasE;

    void Start()
    {
        // Incremented here and decremented in EnemyDefeat, so each living enemy counts once on the
        // field.
        StageTimeScript.NoEnemiesOnField++;

        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            standardSpeed -= 1f;
        }
        else
        {
            standardSpeed -= 0f;
        }

        // This changes physics globally. Layer 9 and layer 10 objects stop colliding everywhere in
        // the scene, not just for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;

        // MaxHP must exist before actualHP copies it and before the ratio below divides by it.
        EnemyMaxHP();
        actualHP = MaxHP;



        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // The scene must contain an object tagged Player. Otherwise FindGameObjectWithTag returns
        // null and .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Taken together, these lines leave the bar full (ratio 1) with actualState equal to it.
        // EnemyHPController therefore has nothing to animate until damage arrives.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
		
		CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1f);


        // Distance to the player, shared by every range check that follows.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase requires no knockback, so whenever it moves the enemy, this has chosen
        // standardSpeed. Any closeSpeed assigned here or below is overwritten at the start of the
        // next step.
        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = standardSpeed;
        }

        // Follows only when the player is in range, no knockback is active, the shot pause from
        // Attacking is over, and ToEvent is 0. For example, at 3.5 speed and a 0.02 s step, the
        // enemy moves 0.07 units per step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetpos = new Vector2(player.position.x, player.position.y);
            Vector2 newpos = Vector2.MoveTowards(rb2D.position, targetpos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newpos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = standardSpeed;
        }

        // OnRange turns on below rangeAttack when ToEvent is 0 and off beyond rangeAttack. The
        // third branch runs only with ToEvent nonzero and the player inside rangeClose. At exactly
        // rangeAttack, or with ToEvent nonzero between the two ranges, the previous value stays.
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




        // Mirrors the body toward the player through the sign of its x scale. Equal x positions
        // change nothing. The static faceLeft ends with whichever instance ran last.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
			
			// The health canvas stays at 0.2 scale, and its x sign tracks the body's flip.
			CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
			
			CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
        }

        Attacking();

        // Started on every physics step. Only runs begun while i is 0 do anything; the rest finish
        // immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// Shoots once immediately and again 0.5 s later through Invoke. It keeps Attack true for 3 s
    /// through CanAttack, which also pauses the chase.
    /// </summary>
    void Attacking()
    {

        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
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
    /// CanMove returns after 0.5 s, in step with the second projectile. Attack is cleared 2.5 s
    /// later, 3 s after firing, allowing both chase and shooting again.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run starting with i at 0 moves it to 1 after 1 s, to 2 after one more second, and to 0
    /// after a further 2 s. Several runs begun within that first second write the same steps at
    /// offset times, so i can be pushed back to 1 or 0 by a later run.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
           
		   
           
        
		   
		   
		   if( i == 1)
		   {
			yield return new WaitForSeconds(1f);
            i = 2;
			
			if( i == 2)
		  {
			 yield return new WaitForSeconds(2f);
             i = 0;
			 
			 }
		   
		    }
		}
        
		
    }



    /// <summary>
    /// Each branch ignores the hit while its knockback flag is set. The Gatling tag checks
    /// EnemyKnockBack, which lasts 0.3 s, and the others check EnemyOnKnockBack, which lasts 0.1 s.
    /// An accepted hit lowers HP before CheckHP decides on sound or defeat.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Only Gatling hits place particles at the bullet's transform. All other tags use
            // PointImpact.
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


    }

    /// <summary>
    /// Fixed damage per tag, independent of player level, followed by RefreshHP with the new ratio.
    /// For example, 35 MaxHP minus a 20-point Bullet leaves 15, a ratio near 0.43.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {

        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {

        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {

        actualHP -= 17f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {

        actualHP -= 18f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {

        actualHP -= 22f;
        RefreshHP(actualHP / MaxHP);
    }



    /// <summary>
    /// When HP drops to 0 or below, EnemyDefeat runs 0.1 s later. For example, 35 HP after two
    /// Bullet hits is -5. Any other result plays the damage clip.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0f)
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
    /// Moves the bar toward actualState, then clamps actualHP into 0..MaxHP. Ratios sent to
    /// RefreshHP are computed before this clamp, so a negative value like -5/35 can reach
    /// actualState.
    /// </summary>
    private void EnemyHPController()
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
    /// Destroy is carried out at the end of the frame, so the code after it still spawns effects
    /// and drops and pays out rewards. A defeat gives 35 experience and 45 score and removes this
    /// enemy from the count.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
        PlayerScript.Score = PlayerScript.Score + 45f;

        StageTimeScript.NoEnemiesOnField--;
    }


    /// <summary>
    /// Sets MaxHP from the player level in five-level bands. For example, level 7 falls in 5..10
    /// and gives 37, and any level from 25 up gives 48.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5f) { MaxHP = 35f; }
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f) { MaxHP = 37f; }
        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f) { MaxHP = 39f; }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f) { MaxHP = 42f; }
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f) { MaxHP = 45f; }
        if (PlayerScript.PlayerLevel >= 25f) { MaxHP = 48f; }
    }


    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack 0.3 s. An earlier run keeps its own timing,
    /// so a later hit's window can be closed early by it.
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
    /// A 0.2 s flash: a tint, then partial transparency, then opaque white, which overrides any
    /// other sprite color.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Shows the vision, close, attack and chase radii as green wire circles in the editor.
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
