/*
 * Drives a 2D enemy that chases the player, fires projectiles at close range, takes damage from
 * tagged triggers and drops rewards when its health runs out. Start scales MaxHP and the per-hit
 * damage from the static player level, then FixedUpdate picks an animation direction, moves,
 * steers the health bar and calls Attacking on each physics step. A hit flows through
 * OnTriggerEnter2D to a DownHP variant, then CheckHP, then EnemyDefeat after a short delay.
 * RefreshHP only stores a target fill, which EnemyHPController eases toward. Chase, move
 * animations and new attacks are skipped while PlayerScript.ToEvent is not 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E023GV3Script : MonoBehaviour
{

	public float MaxHP = 7;
	private float inicialSpeed = 2;
	public float enemySpeed = 3;
	public float rangeVision = 7;
	public float rangeClose = 2;
	public float rangeShoot = 1;
	public float rangeAttack = 1.5f;
	public float rangePersecution = 5;

    private Transform player;
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;

	public float enemyStandardSpeed;
	public float closeSpeed;
	/// <summary>
	/// Bar easing step per physics step is deltaTime times this, e.g. 0.02 * 100 = 2, more than the
	/// whole 0 to 1 fill range, so the bar reaches its target in one step.
	/// </summary>
	private float speed = 100f;

	/// <summary>
	/// Cycles 0, 1, 2, 0 under RandomizeDrop; EnemyDefeat drops an orb only if it is 2 at that
	/// moment.
	/// </summary>
	private int i;
	public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;

	/// <summary>
	/// faceLeft and enemyDefeated are static, so every instance of this enemy shares them; attack
	/// and knockback state is kept per enemy.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	/// <summary>
	/// True for 0.1 s after a hit; it blocks chasing and every bullet tag except BulletGatlingun.
	/// </summary>
	public bool EnemyOnKnockBack;
	/// <summary>
	/// True for 0.3 s after a hit; only BulletGatlingun hits check it.
	/// </summary>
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
	
	//Sonidos
	public AudioSource audioSource;
	public AudioClip soundDamage;

    private Transform colPos;

	public float PLD;
	/// <summary>
	/// Damage of a plain Bullet, 2 * level + 0.5, e.g. level 3 gives 6.5; the other bullet types
	/// add a fixed bonus on top.
	/// </summary>
	public float PLDamage;

	public Image EnemyHPBarr;

	public Text EnemyMaxHPtext;

	private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    [SerializeField] private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
		if(GameStatusScript.EnemySpeedPurchased == 1)
		{
			enemyStandardSpeed -= 1f;
		}
		else
		{
			enemyStandardSpeed -= 0f;
		}
        // Turns off collisions between these two layers for the whole physics world, not only for
        // this object, and every instance repeats it.
        Physics2D.IgnoreLayerCollision(9, 10);
        // Must run before actualHP takes MaxHP, so health starts at the level-scaled maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
        // Needs an object tagged Player in the scene; FindGameObjectWithTag returns null otherwise
        // and reading .transform then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Net result of these steps is a full bar, with actualState also set to 1 by RefreshHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {

        // Horizontal offset always wins: y is looked at only when both x values are equal, e.g.
        // enemy (2,0) and player (5,9) give (3,0), so the enemy shows MoveRight though the player
        // is mostly above.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // When the two positions coincide or an event is running, no branch matches and the
        // previous direction bools stay set.
        if (enemyPosition.x < transform.position.x  && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Each step moves at most enemySpeed * deltaTime toward the player, e.g. 3 * 0.02 = 0.06
        // units.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }

        // The Attack check just below runs last, so the value left for the next step is 0 during
        // an attack and 3 otherwise.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        if (Attack == true)
            enemySpeed = 0;
        if (Attack == false)
            enemySpeed = 3f;

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController();


        // Keeps the health canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // At exactly rangeAttack no branch fires and OnRange keeps its last value; with the
        // defaults (1.5 and 2), a player within attack range during an event reaches the third
        // branch and clears the flag.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Equal x leaves scale, canvas scale and the shared faceLeft unchanged.
        if (player.position.x < transform.position.x)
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
        // A new coroutine starts every physics step; only those started while i is 0 get past its
        // check, so several can run staggered and overwrite i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    void Attacking()
    {
        // Fires one projectile now and a second 0.5 s later; Attack stays true for 3 s in all,
        // which is the cooldown before the next volley.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false; 
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by name, so renaming SpawnProjectil needs this string
            // changed too.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s; Attack clears 2.5 s later.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Holds i at 0 for 1 s, at 1 for 1 s, then at 2 for 2 s, before resetting it.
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

    void OnTriggerEnter2D(Collider2D col)
	{
		// Gatling hits use the longer 0.3 s guard and spawn particles at the bullet itself, while
		// the other tags use the 0.1 s guard and PointImpact. Every hit starts OutOfKnockBack,
		// which blocks further hits until the guard clears.
		if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
		{
			colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "Bullet" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "BulletB" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "BulletC" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "BulletD" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "BulletE" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "Grenade" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if(col.tag == "Splash" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		
    }


	/// <summary>
	/// HP is not clamped here; a negative value stays until EnemyHPController runs in the next
	/// FixedUpdate.
	/// </summary>
	public void DownHP()
	{
		actualHP = (actualHP - PLDamage);
		RefreshHP(actualHP / MaxHP);	
	}
	/// <summary>
	/// Fixed damage, independent of player level.
	/// </summary>
	public void DownHPG()
	{
		actualHP = actualHP - 12;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPS()
	{
		actualHP = actualHP - 9;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPb()
	{
		actualHP = actualHP - (PLDamage + 3);
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - (PLDamage + 2);
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - (PLDamage + 3);
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		// Largest bullet bonus, e.g. level 3 gives 6.5 + 6 = 12.5.
		actualHP = actualHP - (PLDamage + 6);
		RefreshHP(actualHP / MaxHP);
	}

	void EnemyMaxHP()
	{
		 PLD = PlayerScript.PlayerLevel;
		 PLDamage = ((PLD * 2) + 1)-0.5f;

		// Example: level 3 gives PLDamage 6.5 and MaxHP (7 * 3) + 1 = 22; level 20 gives 83 and
		// level 25 gives 52. Other levels from 6 to 24 and levels above 25 match no branch and
		// keep the serialized MaxHP, default 7.
		if(PlayerScript.PlayerLevel < 5)
		{
			MaxHP = ((PLDamage + 0.5f)*3)+1;
		}

		if(PlayerScript.PlayerLevel == 5)
		{
			MaxHP = ((PLDamage + 0.5f)*3)+1;
		}
		if(PlayerScript.PlayerLevel == 10)
		{
			MaxHP = ((PLDamage + 0.5f)*3)+1;
		}
		if(PlayerScript.PlayerLevel == 15)
		{
			MaxHP = ((PLDamage + 0.5f)*3)+1;
		}
		if(PlayerScript.PlayerLevel == 20)
		{
			MaxHP = ((PLDamage + 0.5f)*2)+1;
		}
		if(PlayerScript.PlayerLevel == 25)
		{
			MaxHP = ((PLDamage + 0.5f)*1)+1;
		}
	}

	public void CheckHP()
	{
		enemyDefeated = false;
        if (actualHP <= 0)
		{
			// Defeat runs 0.1 s later by name through Invoke; no damage sound plays for the
			// killing hit.
			Invoke("EnemyDefeat", 0.1f);
		}
		else
		{
			//Reproducir sonido daño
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
		// Steers the bar toward the target stored by RefreshHP, then clamps actualHP to the range
		// 0 to MaxHP.
		if(EnemyHPBarr.fillAmount != actualState)
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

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
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		// Orb drop depends on the timing state of i rather than a random roll.
		if(i == 2)
		Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        // DropRecovery is not set in this class; a recovery drop spawns only when it equals 1.
        if (DropRecovery == 1)
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        // Each defeat adds 15 experience and 12 score to the static player totals.
        PlayerScript.PlayerExp += 15;
		PlayerScript.Score += 12;
	}

	/// <summary>
	/// Opens both hit guards together; the chase and most bullets resume after 0.1 s, gatling hits
	/// after 0.3 s.
	/// </summary>
	IEnumerator OutOfKnockBack()
	 {
		EnemyOnKnockBack=true;
		EnemyKnockBack=true;
		yield return new WaitForSeconds(.1f);

		EnemyOnKnockBack=false;

		yield return new WaitForSeconds(.2f);
		EnemyKnockBack=false;
	 }

	/// <summary>
	/// Flash sequence: yellow tint for 0.1 s, then partly transparent white for 0.1 s, then opaque
	/// white.
	/// </summary>
	IEnumerator ChangeColorEnemy()
	 {
		 Color customColorYellow = new Color(1f, 1f, 0.6666667f, 1f);
		 spriteRenderer.color = customColorYellow;
		 yield return new WaitForSeconds(.1f);

		 Color customColorT = new Color(1f, 1f, 1f ,0.7058824f);
		 spriteRenderer.color = customColorT;
	        yield return new WaitForSeconds(.1f);

		 Color customColorW = new Color(1f, 1f, 1f, 1f);
		 spriteRenderer.color = customColorW;
	 }

    /// <summary>
    /// Draws range circles in the editor only, to help tune the radii.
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
