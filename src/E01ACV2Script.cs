/*
 * Sizes its health and hit damage once from the player's level, then each physics step refreshes
 * an HP bar placed above CanvasPos, chases the player within rangePersecution and fires when
 * OnRange is set. Only BulletGatlingun triggers hurt it: DownHP subtracts PLDamage and hands the
 * new HP fraction to RefreshHP, which sets the target that EnemyHPController eases the bar toward.
 * OutOfKnockBack briefly pauses the chase and blocks further hits, and ChangeColorEnemy flashes
 * the sprite. Once HP reaches 0, CheckHP schedules EnemyDefeat, which drops loot and grants level
 * experience and points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01ACV2Script : MonoBehaviour 
{
	private Transform player;

	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float MaxHP = 7;
	public float actualHP;
	public float enemySpeed = 2.5f;
	private int i;

	public float rangeVision = 5;
	public float rangeClose = 1;
	public float rangeShoot = 1;
	public float rangeAttack = 1.5f;
	public float rangePersecution = 3.5f;
	public float playerPos;

	/// <summary>
	/// Both statics are shared by all instances, and each instance's Start resets enemyDefeated.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	public bool CanMove;

	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public Transform EnDefPartic;
	public Transform PointImpact;

	public GameObject OrbePrefab;
	public Transform SpawnOrbe;

	public GameObject ProjectilPrefab;
	public Transform ProjectilSpawn;

	public AudioSource audioSource;
	public AudioClip soundDamage;
	private Transform colPos;

	/// <summary>
	/// EnemyMaxHP fills both of these once at Start: a copy of PlayerScript.PlayerLevel and the
	/// damage dealt per hit.
	/// </summary>
	public float PLD;
	public float PLDamage;

	/// <summary>
	/// EnemyDefeat spawns DropRecoveryPrefab only when this equals exactly 1.
	/// </summary>
	public float DropRecovery;
	public float[] RandomDrop;
	public GameObject DropRecoveryPrefab;
	public Transform SpawnDropRecovery;

	private float inicialSpeed = 2;
	/// <summary>
	/// This is the bar's fill rate, multiplied by Time.deltaTime in EnemyHPController.
	/// </summary>
	private float speed = 100;
	public Image EnemyHPBarr;
	/// <summary>
	/// This holds the target fill fraction from 0 to 1; RefreshHP sets it and EnemyHPController
	/// moves the bar toward it.
	/// </summary>
	private float actualState;
	public Text EnemyMaxHPtext;
	public Transform CanvasPos;
	public GameObject CanvasE;
	
	private void Start()
	{
		Physics2D.IgnoreLayerCollision(9,10,true);
		// This must run before actualHP is set, because it replaces the inspector MaxHP with the
		// level-based value that actualHP then copies.
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D 							= 	GetComponent<Rigidbody2D>();
		transform.position				=	new Vector2(transform.position.x, 				transform.position.y);
		enemyDefeated					=	false;
		EnemyOnKnockBack				=	false;
		EnemyKnockBack					=	false;
		CanMove							=	true;
		Attack							=	false;
		player							= 	GameObject.FindGameObjectWithTag("Player").transform;
		actualState						=	EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount			=	Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		//Decimal Enemy's BarLife Refresh
		EnemyHPBarr.fillAmount			=	1f;
		// actualHP equals MaxHP at this point, so the net result is a full bar with actualState at
		// 1.
		EnemyHPBarr.fillAmount			=	actualHP/MaxHP;
		RefreshHP(actualHP/MaxHP);
	}
	
	private void FixedUpdate()
	{
		animator.SetBool("Move", true);
		//Refresh Enemy's MaxHP
		EnemyMaxHPtext.text	=	MaxHP.ToString();
		EnemyHPController();
		//Position MaximumHP
		CanvasE.transform.position		=	new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);
		//Distance between the player and this enemy
		playerPos						=	Vector2.Distance(player.position, rb2D.position);
		//To move when the enemy is stunned
		if(EnemyOnKnockBack)
		{
			enemySpeed					=	0f;
		}
		else if(!EnemyOnKnockBack)
		{
			enemySpeed					=	2.5f;
		}
		//Chase
		if(playerPos						<=	rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
		{
			// EnemyOnKnockBack is false whenever this runs, so the step above has set 2.5 units
			// per second. Chasing also needs Attack false, so the enemy holds still for 3 s after
			// each shot.
			Vector2 Follow  			=	new Vector2(player.position.x, 	player.position.y);
			Vector2 newPos  			=	Vector2.MoveTowards(rb2D.position, Follow, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		//Stops moving if the player is in close range
		if(playerPos						<=	rangeClose)
		{
			enemySpeed					=	0f;
		}
		else
		{
			enemySpeed					=	2.5f;
		}
		if(playerPos						<	rangeAttack && PlayerScript.ToEvent == 0)
		{
			// At exactly rangeAttack none of these branches match, and OnRange keeps its last
			// value.
			OnRange						=	true;
		}
		else if(playerPos					>	rangeAttack)
		{
			OnRange						=	false;
		}
		else if(playerPos					<	rangeClose)
		{
			OnRange						=	false;
		}
		//Flip
		if(player.position.x				<	transform.position.x)
		{
			transform.localScale		=	new Vector3(1f, 1f, 1f);
			faceLeft					=	true;
			// The canvas x scale takes the same sign as the enemy's scale, at 0.2 magnitude.
			CanvasE.transform.localScale=	new Vector3(0.2f, 0.2f, 1f);
		}
		else if(player.position.x			>	transform.position.x)
		{
			transform.localScale		=	new Vector3(-1f, 1f, 1f);
			faceLeft					=	false;
			CanvasE.transform.localScale=	new Vector3(-0.2f, 0.2f, 1f);
		}
		//Attack
		Attacking();
		//RandomizeDrop
		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}
	private void Attacking()
	{
		if(OnRange && !Attack && PlayerScript.ToEvent == 0)
		{
			// It fires one projectile now and another 0.5 s later through SpawnProjectil, so each
			// 3 s Attack lock yields two shots.
			Attack						=	true;
			CanMove						=	false;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, 	      ProjectilSpawn.rotation);
			Invoke("SpawnProjectil",0.5f);
			StartCoroutine(CanAttack());
		}
	}
	private void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, 			  ProjectilSpawn.rotation);
	}
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
		CanMove							=	true;
		yield return new WaitForSeconds(2.5f);
		Attack							=	false;
	}

	//Randomize EnemyDrop
	IEnumerator RandomizeDrop()
	{
		if(i == 0)
		{
			yield return new WaitForSeconds(1);
			i							=	1;
			if(i == 1)
			{
				yield return new WaitForSeconds(1);
				i							=	2;
				if(i == 2)
				{
					yield return new WaitForSeconds(2);
					i						=	0;
				}
			}
		}
	}
	private void OnTriggerEnter2D(Collider2D col)
	{
		//Receive Bullet's Damage
		if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
			// Hit particles appear where the bullet is, not at a fixed point.
			colPos						=	col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, 			  colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}
	//Enemy Damage for Bullets
	public void DownHP()
	{
		// HP can go below 0 here; EnemyHPController clamps it on the next step, after CheckHP has
		// already seen the negative value.
		actualHP					=	actualHP - PLDamage;
		RefreshHP(actualHP/MaxHP);
	}
	//Check EnemyHP
	public void CheckHP()
	{
		enemyDefeated					=	false;
		if(actualHP							<=	0)
		{
			// OutOfKnockBack sets EnemyKnockBack before its first yield, right after this call, so
			// hits during the 0.1 s delay are ignored.
			Invoke("EnemyDefeat",0.1f);
		}
		else
		{
			audioSource.clip			=	soundDamage;
			audioSource.Play();
		}
	}
	public void RefreshHP(float healthPercentage)
	{
		actualState					=	healthPercentage;
	}
	private void EnemyHPController()
	{
		if(EnemyHPBarr.fillAmount != actualState)
		{
			// Each call moves the bar at most Time.deltaTime * 100. With a 0.02 s physics step
			// that is 2, more than the whole 0 to 1 range, so the bar reaches its target in one
			// step.
			EnemyHPBarr.fillAmount	=	Mathf.MoveTowards(EnemyHPBarr.fillAmount, 		actualState, Time.deltaTime * speed);
		}
		// This clamps actualHP into the range 0 to MaxHP.
		if(actualHP															>=	MaxHP)
		{
			actualHP				=	MaxHP;
		}
		if(actualHP															<	   0)
		{
			actualHP				=	0;
		}
	}
	//Enemy is dead
	public void EnemyDefeat()
	{
		// Destroy is deferred to the end of the frame, so the drops and rewards below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, 		  EnDefPartic.rotation);
		if(i == 2)
		{
			Instantiate(OrbePrefab, 		    SpawnOrbe.position, 		    SpawnOrbe.rotation);
		}
		if(DropRecovery == 1)
		{
			Instantiate(DropRecoveryPrefab, 	SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		// Each defeat adds 15 to PlayerScript.LevelExp and 12 to PlayerScript.LevelPoints.
		PlayerScript.LevelExp		=	PlayerScript.LevelExp + 15;
		PlayerScript.LevelPoints	=	PlayerScript.LevelPoints + 12;
	}
	//EnemyMaxHP
	private void EnemyMaxHP()
	{
		PLD							=	PlayerScript.PlayerLevel;
		// PLDamage is 2L + 0.5, so MaxHP is (2L + 1) * k + 1, where k is 15 below level 5, then
		// 10, 9, 7 and 5, and 2 from level 25. Level 3 gives 6.5 damage and 106 HP, so 17 hits;
		// level 12 gives 24.5 and 226, so 10 hits; level 25 gives 50.5 and 103, so 3 hits. These
		// values are computed once, so later level changes do not rescale this enemy.
		PLDamage					=	PLD*2 + 1 - 0.5f;
		if(PlayerScript.PlayerLevel							<	5)
		{
			MaxHP					=	(PLDamage+0.5f)*15 + 1;
		}
		if(PlayerScript.PlayerLevel						>=	5 && PlayerScript.PlayerLevel < 10)
        {
			MaxHP					=	(PLDamage+0.5f)*10 + 1;
        }
		if(PlayerScript.PlayerLevel					   >=   10 && PlayerScript.PlayerLevel < 15)
		{
			MaxHP					=	(PLDamage+0.5f)*9 + 1;
		}
		if(PlayerScript.PlayerLevel					   >=   15 && PlayerScript.PlayerLevel < 20)
		{
			MaxHP					=	(PLDamage+0.5f)*7 + 1;
		}
		if(PlayerScript.PlayerLevel					   >=   20 && PlayerScript.PlayerLevel < 25)
		{
			MaxHP					=	(PLDamage+0.5f)*5 + 1;
		}
		if(PlayerScript.PlayerLevel					   >=   25)
		{
			MaxHP					=	(PLDamage+0.5f)*2 + 1;
		}
	}
	//KnockBack
	IEnumerator OutOfKnockBack()
	{
		// Both flags take effect at once: the chase pauses for 0.1 s and new hits are ignored for
		// 0.3 s in total.
		EnemyOnKnockBack			=	true;
		EnemyKnockBack				=	true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack			=	false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack				=	false;
	}
	IEnumerator ChangeColorEnemy()
	{
		// A hit shows a tint with reduced blue for 0.1 s, then 180/255 alpha for 0.1 s, then
		// normal colour; this 0.2 s sequence ends inside the 0.3 s hit lock.
		Color FlashEnemyColor		=	new Color(1, 1, 170f/255f, 1f);
		spriteRenderer.color		=	FlashEnemyColor;
		yield return new WaitForSeconds(0.1f);
		Color AlphaEnemyColor		=	new Color(1, 1, 1, 180f/255f);
		spriteRenderer.color		=	AlphaEnemyColor;
		yield return new WaitForSeconds(0.1f);
		Color inicialEnemyColor		=	new Color(1, 1, 1, 1f);
		spriteRenderer.color		=	inicialEnemyColor;
	}

	//Gizmos
	private void OnDrawGizmos()
	{
		// These circles for four of the ranges are drawn in the editor only.
		Gizmos.color 				=	Color.green;
		Gizmos.DrawWireSphere(						    transform.position,     rangeVision);
		Gizmos.DrawWireSphere(						    transform.position,     rangeClose);
		Gizmos.DrawWireSphere(						    transform.position,     rangeAttack);
		Gizmos.DrawWireSphere(						    transform.position,     rangePersecution);
	}
}
