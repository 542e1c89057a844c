/*
 * Drives one enemy that chases and shoots at the player, sets its health from the player's level
 * and loses health to tagged projectiles. Start works out MaxHP and damage from PlayerScript,
 * fills the health bar and finds the Player-tagged object. FixedUpdate then steers, animates,
 * turns and fires at that player on each physics step while PlayerScript.ToEvent is 0.
 * OnTriggerEnter2D turns each hit into a health loss through one of the DownHP methods, then
 * CheckHP either plays the damage sound or schedules EnemyDefeat. Coroutines time the attack
 * cooldown, the knockback windows, the hit flash and the counter i that decides whether an orb
 * drops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class E010V3JScript : MonoBehaviour
{
	/// <summary>
	/// MaxHP keeps this inspector value unless EnemyMaxHP matches the player's level.
	/// </summary>
	public float MaxHP = 7f;

	private Transform player;
	public SpriteRenderer spriteRenderer;

	public Animator animator;

	public Rigidbody2D rb2D;

	public Collider2D colaider;

	public float enemySpeed = 3f;
	public float rangeVision = 7f;
	public float rangeClose = 2f;
	public float rangeShoot = 1f;
	public float rangeAttack = 1.5f;

	public float rangePersecution = 5f;
	private float inicialSpeed = 2f;

	public float actualHP;
	/// <summary>
	/// Counter cycled by RandomizeDrop; EnemyDefeat drops an orb only when it equals 2.
	/// </summary>
	int i;
	public float DropRecovery;
	public float[] RandomDrop;
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static and shared by every instance of this enemy; the other
	/// flags belong to each enemy. Start resets most of them.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;

	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	public bool CanMove;

	/// <summary>
	/// Rate for the health bar fill. At the default 0.02 s step it allows a move of 2 per step,
	/// which is more than the whole 0 to 1 range, so the bar reaches its target in one step.
	/// </summary>
	private float speed = 100.0f;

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
	
    public float PLD;
    public float PLDamage;

	public Image EnemyHPBarr;

	public Text EnemyMaxHPtext;

	/// <summary>
	/// Target fill fraction; RefreshHP sets it and EnemyHPController moves the bar toward it.
	/// </summary>
	private float actualState = 0.0f;

	public Transform CanvasPos;

	public GameObject CanvasE;

	/// <summary>
	/// Shown in the inspector. It holds a point one unit from the enemy toward the player and is
	/// used only to pick the walk animation.
	/// </summary>
	[SerializeField]
	private Vector2 enemyPosition;

	void Start()
	{
		// This changes the global collision matrix, so layers 9 and 10 stop colliding for every
		// object in the scene, not just this one.
		Physics2D.IgnoreLayerCollision(9,10,true);
        // Must run before actualHP is set so the enemy starts at the level-scaled MaxHP.
        EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;

		Attack = false;

		// Throws if no object is tagged Player, and every later step reads this transform.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		actualState = EnemyHPBarr.fillAmount;

		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		// After these lines the fill and the target both equal actualHP/MaxHP, which is 1 at
		// spawn, so the bar starts full without animating.
		EnemyHPBarr.fillAmount = 1;

		EnemyHPBarr.fillAmount = actualHP/MaxHP;
		RefreshHP(actualHP/MaxHP);
	}

	
	void FixedUpdate()
	{
		// The horizontal offset wins. The vertical one is used only when both x values are equal,
		// and matching x and y leave the point on the enemy.
		if(player.position.x < transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
		}
		else if(player.position.x > transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
		}
		else if(player.position.y < transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y -1);
		}
		else if(player.position.y > transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y +1);
		}
		else if (player.position.x == transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y);
		}
		else if(player.position.y == transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y);
		}
        // When PlayerScript.ToEvent is not 0, or enemyPosition equals the current position, no
        // branch runs and the walk bools keep their last values.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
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

		if (EnemyOnKnockBack)
		{
			enemySpeed = 0f;
		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = 3f;	
		}
		playerPos = Vector2.Distance(player.position, rb2D.position);

		// Chases only inside rangePersecution and outside knockback and attack. At speed 3 and the
		// default 0.02 s step, the body moves 0.06 units per step.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
		{
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		if(playerPos < rangeClose)
		{
			enemySpeed = 0;
		}
		else
		{
			enemySpeed = 3;
		}
		if(Attack)
		{
			enemySpeed = 0;
		}
		if(!Attack)
		{
			enemySpeed = 3;
		}

		animator.SetBool("Move", true);

		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();

		// Keeps the health canvas one unit above CanvasPos on every step.
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

		// With the default ranges (1.5 and 2), a distance below 1.5 during an event, or exactly
		// 1.5, falls to the third branch and sets false, so OnRange is reassigned on every step.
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
		// When the x values are equal, neither branch runs and the enemy keeps its previous
		// facing. CanvasE's x scale changes sign together with the body's.
		if(player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1 ,1 ,1);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if(player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1 ,1 ,1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
		}

		Attacking();

		// Starts a new RandomizeDrop coroutine on every physics step.
		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	private void Attacking()
	{
		// Attack stays true for 3 s after firing, so a volley of two projectiles, one now and one
		// 0.5 s later, fires at most once every 3 s.
		if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
			CanMove = false;

			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			// Invoke looks the method up by its name, so renaming SpawnProjectil would stop the
			// second shot without any error.
			Invoke("SpawnProjectil", 0.5f);

			StartCoroutine(CanAttack());
        }
    }

	private void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}

	/// <summary>
	/// CanMove returns after 0.5 s, in step with the second shot. Attack clears 2.5 s later, which
	/// ends the cooldown and lets the chase resume.
	/// </summary>
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
        Attack = false;
	}

	/// <summary>
	/// A run that starts while i is 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0
	/// after 2 s more. Runs that start while i is 1 or 2 end at once.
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
				if(i ==2)
				{
					yield return new WaitForSeconds(2f);
					i = 0;
				}	
			}
		}
	}

	/// <summary>
	/// Gatling hits are gated by the 0.3 s EnemyKnockBack and spawn particles at the bullet. Every
	/// other tag is gated by the 0.1 s EnemyOnKnockBack and uses PointImpact. Each hit restarts
	/// knockback and the flash.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
            colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "Grenade" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "Splash" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}

	 /// <summary>
	 /// Each DownHP variant subtracts first and then passes the new fraction to RefreshHP. Health
	 /// can drop below 0 here and is clamped only by the next EnemyHPController call.
	 /// </summary>
	 public void DownHP() 
	 {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP); 
     }

    /// <summary>
    /// Grenade and Splash hits deal fixed damage (28 and 25) that does not scale with level.
    /// </summary>
    public void DownHPG()
    {
	    actualHP = actualHP - 28;

	    RefreshHP(actualHP / MaxHP);          
    }

	public void DownHPS()
    {
	    actualHP = actualHP - 25;

	    RefreshHP(actualHP / MaxHP);          
    }

    /// <summary>
    /// The bullet variants add a flat bonus to PLDamage. At level 5 (PLDamage 10.5), B and C deal
    /// 19.5, D deals 17.5 and E deals 15.5.
    /// </summary>
    public void DownHPb()
    {
	    actualHP = actualHP - (PLDamage + 9);

	    RefreshHP(actualHP / MaxHP);          
    }

    public void DownHPc()
    {
	    actualHP = actualHP - (PLDamage + 9);

	    RefreshHP(actualHP / MaxHP);          
    }

	public void DownHPd()
    {
	    actualHP = actualHP - (PLDamage + 7);

	    RefreshHP(actualHP / MaxHP);          
    }

	public void DownHPe()
    {
	    actualHP = actualHP - (PLDamage + 5);

	    RefreshHP(actualHP / MaxHP);          
    }

	/// <summary>
	/// enemyDefeated is static, so a hit on any instance resets it to false for all of them.
	/// </summary>
	public void CheckHP()
    {
        enemyDefeated = false;

         // Defeat runs 0.1 s later, through Invoke by method name.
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
	/// Called from FixedUpdate on each step, so a target set by a hit is applied on the following
	/// step.
	/// </summary>
	private void EnemyHPController()
	{
		if (EnemyHPBarr.fillAmount != actualState) {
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
	/// Destroy takes effect at the end of the frame, so the Instantiate calls after it can still
	/// read this enemy's spawn transforms. A recovery item drops only when DropRecovery is exactly
	/// 1.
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

		PlayerScript.PlayerExp += 25;
		PlayerScript.Score += 12;
	}

	/// <summary>
	/// PLDamage is 2 × level + 0.5, so level 5 gives 10.5. Only levels 5, 10, 15, 20 and 25 set
	/// MaxHP, all with the same formula, which works out to 4 × level + 12 (32 at level 5). Any
	/// other level keeps the inspector value. The level is read once, in Start, so later level-ups
	/// do not change an enemy that has already spawned.
	/// </summary>
	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		PLDamage = (PLD*2f)+1f-0.5f;

		if(PlayerScript.PlayerLevel == 5)
		{
			MaxHP = (PLDamage+0.5f)*2+10f;
		}
		if(PlayerScript.PlayerLevel == 10)
		{
			MaxHP = (PLDamage+0.5f)*2+10f;
		}
		if(PlayerScript.PlayerLevel == 15)
		{
			MaxHP = (PLDamage+0.5f)*2+10f;
		}
		if(PlayerScript.PlayerLevel == 20)
		{
			MaxHP = (PLDamage+0.5f)*2+10f;
		}
		if(PlayerScript.PlayerLevel == 25)
		{
			MaxHP = (PLDamage+0.5f)*2+10f;
		}

	}

	 /// <summary>
	 /// EnemyOnKnockBack clears after 0.1 s and gates movement and most bullet tags. EnemyKnockBack
	 /// stays set for 0.3 s in total and gates only BulletGatlingun. Both belong to each enemy, so a
	 /// hit on one instance affects only that instance.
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
	/// A 0.2 s hit flash: first a tint, then a partly transparent white, then opaque white.
	/// Overlapping hits each run their own sequence, and every sequence ends at opaque white.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{
		Color ColorA = new Color(1f, 1f, 0.6666667f, 1f);
		spriteRenderer.color = ColorA;
		yield return new WaitForSeconds(0.1f);
		Color ColorB = new Color(1f, 1f, 1f, 0.7058824f);
		spriteRenderer.color = ColorB;
		yield return new WaitForSeconds(0.1f);
		Color ColorC = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = ColorC;
	}

	 /// <summary>
	 /// Draws the vision, close, attack and pursuit radii in the Scene view; it does not affect
	 /// play.
	 /// </summary>
	 private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
