/*
 * Drives one enemy per instance. Each physics step it refreshes its health bar, measures the
 * distance to the object tagged Player, chases inside rangePersecution, turns to face the player
 * and starts a timed attack cycle once OnRange is set. Trigger hits subtract an amount chosen by
 * tag, flash the sprite and open a short knockback window that ignores most further hits. CheckHP
 * then schedules EnemyDefeat once HP reaches zero. Start must run first, because it sets MaxHP,
 * the player reference and the bar target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles half a second apart
/// when within rangeAttack, and takes fixed damage per weapon tag. Its state flags belong to each
/// enemy; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E05CCV3Script : MonoBehaviour
{
	/// <summary>
	/// Found once in Start by the Player tag and read every FixedUpdate.
	/// </summary>
	Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float actualHP;
    public float MaxHP;

	public float standardSpeed = 3.5f;
	public float enemySpeed;
	public float closeSpeed;
	float inicialSpeed = 2;
	/// <summary>
	/// Rate for the bar animation in EnemyHPController. With a 0.02 s fixed step the bar may move 2
	/// per step, more than its whole 0 to 1 range, so it reaches its target in one step.
	/// </summary>
	float speed = 100;

	public float rangeVision = 6, rangeClose = 1, rangeShoot = 1.5f, rangeAttack = 2.5f;
	public float rangePersecution = 5f;
	/// <summary>
	/// Phase counter that RandomizeDrop steps through 0, 1, 2 and back to 0. EnemyDefeat drops an
	/// orb only when it is 2.
	/// </summary>
	int i;
	public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;

	/// <summary>
	/// Static, so every instance writes this one flag each step, and it holds whichever enemy
	/// updated last.
	/// </summary>
	public static bool faceLeft;

	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;

	/// <summary>
	/// EnemyOnKnockBack lasts 0.1 s after a hit and blocks chasing and most hit tags.
	/// EnemyKnockBack lasts 0.3 s and blocks only BulletGatlingun.
	/// </summary>
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;

	public bool  CanMove;

	public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
	public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;
	Transform colPos;

	public float PLD, PLDamage;

	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	/// <summary>
	/// Fill amount the health bar moves toward, set through RefreshHP as actualHP / MaxHP.
	/// </summary>
	float actualState;

	public Transform CanvasPos;
	public GameObject CanvasE;

	void Start()
    {
		// Raised here and lowered in EnemyDefeat, so the stage count includes this enemy until it
		// is defeated.
		StageTimeScript.NoEnemiesOnField++;

		// With the purchase, 3.5 becomes 2.5 before any movement reads it.
		if (GameStatusScript.EnemySpeedPurchased == 1)
		{
			standardSpeed = standardSpeed - 1;
		}
		else 
		{
			standardSpeed = standardSpeed - 0;
		}

		// Must run before actualHP is copied from MaxHP. With MaxHP still 0, the ratios below
		// would be 0/0, which gives NaN.
		EnemyMaxHP();
		// This setting is global to the 2D physics engine, so it applies to every collider on
		// layers 9 and 10, not just this one.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		actualHP = MaxHP;
		RefreshHP(actualHP / MaxHP);
		
		player = GameObject.FindGameObjectWithTag("Player").transform;
		
		// actualHP equals MaxHP here, so these steps leave the bar full and actualState at 1. The
		// bar has nothing to animate until the first hit.
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
	 	EnemyHPBarr.fillAmount = 1f;
	 	EnemyHPBarr.fillAmount = actualHP / MaxHP; 
    	RefreshHP(actualHP / MaxHP);

		PLD = PlayerScript.PlayerLevel;
		rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;

		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
	}
	
	void FixedUpdate()
    {
		animator.SetBool("Move", true);
		//health
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();

		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

		playerPos = Vector2.Distance(player.position, rb2D.position);

		if (EnemyOnKnockBack == true)
		{
			enemySpeed = closeSpeed;
		}
		else if (EnemyOnKnockBack == false)
		{
		 	enemySpeed = standardSpeed;
		}

		// Chasing needs all four conditions. Because knockback blocks it, the step uses
		// standardSpeed: 3.5 × 0.02 s = 0.07 units per fixed step, and MoveTowards stops at the
		// player rather than passing it.
		if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false 
		&& PlayerScript.ToEvent == 0)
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
			enemySpeed = standardSpeed;
		}

		// When no branch matches, OnRange keeps its last value. That happens at exactly
		// rangeAttack, or when ToEvent is non-zero between rangeClose and rangeAttack.
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

		// Equal x positions match neither branch and keep the last facing.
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

		// A new run starts every physics step, but only runs that begin while i is 0 do anything.
		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	private void Attacking()
	{
		// Attack stays true for 3 s through CanAttack. That allows at most one volley per 3 s and
		// pauses chasing for that time.
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) 
		{
			Attack = true;
			CanMove = false;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}

	private void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}
	
	/// <summary>
	/// CanMove is released at 0.5 s, when the second projectile spawns, and Attack at 3 s after the
	/// first shot.
	/// </summary>
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
    	CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	/// <summary>
	/// Each run that starts while i is 0 sets i to 1 after 1 s, to 2 after 2 s and back to 0 after
	/// 4 s. The value of i at defeat decides the orb.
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
		// Only this tag checks the 0.3 s EnemyKnockBack flag, and its particles spawn at the
		// bullet's position rather than at PointImpact.
		if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{	
			colPos = col.transform;
			Instantiate (HitParticlesPrefab, colPos.position, colPos.rotation);
			
			DownHP();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// Every other tag uses the 0.1 s EnemyOnKnockBack window. Each branch applies damage
		// before CheckHP, so CheckHP reads the reduced HP.
		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHP();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPb();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPc();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPd();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPe();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPG();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Splash" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPS();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Player" && PlayerScript.OnHG != 0){
        	return;
		}
	}

	/// <summary>
	/// With MaxHP 35, two Bullet hits leave 15, then -5, and the second hit triggers defeat. HP
	/// stays negative until EnemyHPController clamps it the next step.
	/// </summary>
	public void DownHP()
	{
		actualHP = actualHP - 20;
     	RefreshHP(actualHP / MaxHP);
	}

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
	public void DownHPb()
	{
		actualHP = actualHP - 15;
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - 17;
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - 18;
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP = actualHP - 22;
     	RefreshHP(actualHP / MaxHP);
	}

	/// <summary>
	/// Defeat is delayed 0.1 s through Invoke. A hit that leaves HP above zero plays soundDamage
	/// instead.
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

	public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

	/// <summary>
	/// Moves the bar toward actualState, then clamps actualHP into 0 to MaxHP. The clamp runs after
	/// the damage ratio has already been stored.
	/// </summary>
	void EnemyHPController() 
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
	/// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
	/// still run: 35 experience and 45 score per defeat.
	/// </summary>
	public void EnemyDefeat()
	 {
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if (DropRecovery == 1)
		{
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
		PlayerScript.Score = PlayerScript.Score + 45;
		StageTimeScript.NoEnemiesOnField--;
	}

	/// <summary>
	/// The level ranges don't overlap, so one branch assigns. For example, level 7 gives 37, and
	/// level 25 and above gives 48.
	/// </summary>
	private void EnemyMaxHP()
	{
		if (PlayerScript.PlayerLevel < 5)
		{
			MaxHP = 35;
		}
		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
		{
			MaxHP =  37;
		}
		if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
		{
			MaxHP = 39;
		}
		if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			MaxHP =  42;
		}
		if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
		{
			MaxHP =  45;
		}
		if (PlayerScript.PlayerLevel >= 25)
		{
			MaxHP =  48;
		}
	}

	/// <summary>
	/// Each hit sets both flags. An older run can clear flags that a newer hit has just set.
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
	/// Hit flash: a yellowish tint for 0.1 s, then partly transparent white for 0.1 s, then opaque
	/// white again.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{
		var color1 = new Color(1.0f, 1.0f, 0.6666667f, 1.0f);
		spriteRenderer.color = color1;
		yield return new WaitForSeconds(0.1f);
		var color2 = new Color(1.0f, 1.0f, 1.0f, 0.7058824f);
		spriteRenderer.color = color2;
		yield return new WaitForSeconds(0.1f);
		var color3 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		spriteRenderer.color = color3;
	}

	/// <summary>
	/// Editor-only circles for four of the ranges; rangeShoot is not drawn.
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
