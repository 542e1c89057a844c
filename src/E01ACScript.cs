/*
 * Each physics step measures the distance to the Player-tagged object, picks a speed, walks toward
 * a point beside the player while it is inside rangeVision, updates OnRange and turns to face the
 * player. Bullet triggers pass through one DownHP variant and then CheckHP, which either plays the
 * damage clip or schedules EnemyDefeat. Coroutines that run side by side drive the hit fade, the
 * knockback flags and the counter i that decides the orb drop. Attacking and CanAttack form a
 * 3-second gate that freezes movement for its first half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chases the player, fires one projectile per attack cycle and loses health to five bullet tags
/// with damage scaled by PlayerScript.PlayerLevel. Each instance keeps its own state flags; only
/// faceLeft and enemyDefeated are static and shared by every instance of this class.
/// </summary>
public class E01ACScript : MonoBehaviour 
{
	/// <summary>
	/// Precondition: Start looks this up once by the Player tag and FixedUpdate reads it every
	/// step, so a scene without that tag throws from the first step.
	/// </summary>
	private Transform player;

	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float MaxHP = 65;
	public float actualHP;
	public float enemySpeed = 2.5f;
	/// <summary>
	/// RandomizeDrop advances this and EnemyDefeat reads it; an orb drops only if it is 2 at the
	/// moment of defeat.
	/// </summary>
	private int i;

	public float rangeVision = 5;
	public float rangeClose = 1;
	public float rangeShoot = 1;
	public float rangeAttack = 1.5f;
	public float rangePersecution = 3;
	public float playerPos;

	/// <summary>
	/// Every instance writes this static in FixedUpdate, so it holds the facing of whichever enemy
	/// turned last.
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

	private void Start()
	{
		// This turns off contacts between layers 9 and 10 for the whole physics scene, not just
		// this object.
		Physics2D.IgnoreLayerCollision(9,10,true);
		actualHP = MaxHP;

		rb2D 							= 	GetComponent<Rigidbody2D>();
		transform.position				=	new Vector2(transform.position.x, 				transform.position.y);
		// The flag is static, so spawning any instance clears it for every enemy.
		enemyDefeated					=	false;
		EnemyOnKnockBack				=	false;
		Attack							=	false;
		player							= 	GameObject.FindGameObjectWithTag("Player").transform;
		EnemyKnockBack					=	false;
		CanMove							=	true;
	}
	
	private void FixedUpdate()
	{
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
		//Stops moving if the player is in close range
		if(playerPos						<=	rangeClose)
		{
			// Both branches of this check assign enemySpeed, so speed ends at 0 within rangeClose
			// and 2.5 beyond it, whatever the knockback branch above chose.
			enemySpeed					=	0f;
		}
		else
		{
			enemySpeed					=	2.5f;
		}
		//Chase
		if(playerPos						<	rangeVision && PlayerScript.ToEvent == 0 && CanMove)
		{
			// The target is one unit left of the player on x. Chasing needs playerPos under
			// rangeVision, PlayerScript.ToEvent at 0 and CanMove.
			Vector2 Follow  = new Vector2(player.position.x-1, player.position.y);
			// MoveTowards never overshoots Follow. Each step covers enemySpeed * Time.deltaTime,
			// which is 0 when enemySpeed is 0.
			Vector2 newPos  = Vector2.MoveTowards(rb2D.position, Follow, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		if(playerPos						<	rangeAttack && PlayerScript.ToEvent == 0)
		{
			OnRange						=	true;
		}
		else if(playerPos					>	rangeAttack)
		{
			OnRange						=	false;
		}
		else if(playerPos					<	rangeClose)
		{
			// This branch runs only when both earlier tests failed. With defaults of 1.5 and 1 and
			// ToEvent nonzero, 0.8 units gives false, while 1.2 units leaves OnRange unchanged. At
			// exactly 1.5 no branch matches.
			OnRange						=	false;
		}
		//Flip
		if(player.position.x				<	transform.position.x)
		{
			// Scale x is 1 when the player is to the left and -1 when to the right; equal x
			// positions leave both scale and faceLeft as they were.
			transform.localScale		=	new Vector3(1f, 1f, 1f);
			faceLeft					=	true;
		}
		else if(player.position.x			>	transform.position.x)
		{
			transform.localScale		=	new Vector3(-1f, 1f, 1f);
			faceLeft					=	false;
		}
		//RandomizeDrop
		StartCoroutine(RandomizeDrop());
	}
	private void Attacking()
	{
		if(OnRange && !Attack && PlayerScript.ToEvent == 0)
		{
			// Attack works as a lock that CanAttack clears 3 s later, so this spawns at most one
			// projectile per 3 s. CanMove stays false for the first 0.5 s of that time.
			Attack						=	true;
			CanMove						=	false;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, 			  ProjectilSpawn.rotation);
			StartCoroutine(CanAttack());
		}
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
		// FixedUpdate starts a new copy every physics step. Copies started while i is 0 move it to
		// 1 after 1 s, to 2 after another 1 s and back to 0 after 2 s more. Copies started at 1 or
		// 2 end at once, and because many copies overlap, the value EnemyDefeat reads depends on
		// timing.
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
		if(col.tag == "Bullet" && !EnemyKnockBack)
		{
			// Every bullet branch spawns particles at PointImpact, applies its tag's damage and
			// then calls CheckHP; none runs while EnemyKnockBack is true.
			Instantiate(HitParticlesPrefab, PointImpact.position, 		PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletB" && !EnemyKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, 		PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletC" && !EnemyKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, 		PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletD" && !EnemyKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, 		PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletE" && !EnemyKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, 		PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		//Attack to Player
		if(col.tag == "Player"	&& PlayerScript.OnHG == 0)
		{
			// Touching the player while PlayerScript.OnHG is 0 only sets PlayerScript.cgType to 1;
			// no damage is applied here.
			PlayerScript.cgType			=	1;
		}
	}
	//Enemy Damage for Bullets
	public void DownHP()
	{
		// Levels below 5 and levels 5 to 14 deal the same amount, so the tiers really change only
		// at 15 and 20. With MaxHP 65, a Bullet at level 3 takes 65 hits.
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP					=	actualHP - 1;
		}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP					=	actualHP - 2;
		}
		else if(PlayerScript.PlayerLevel >= 20)
		{
			actualHP					=	actualHP - 3;
		}
		else
		{
			actualHP					=	actualHP - 1;
		}
	}
	public void DownHPb()
	{
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP					=	actualHP - 2;
		}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP					=	actualHP - 3;
		}
		else if(PlayerScript.PlayerLevel >= 20)
		{
			actualHP					=	actualHP - 5;
		}
		else
		{
			actualHP					=	actualHP - 2;
		}
	}
	public void DownHPc()
	{
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP					=	actualHP - 3;
		}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP					=	actualHP - 5;
		}
		else if(PlayerScript.PlayerLevel >= 20)
		{
			actualHP					=	actualHP - 6;
		}
		else
		{
			actualHP					=	actualHP - 3;
		}
	}
	public void DownHPd()
	{
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP					=	actualHP - 5;
		}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP					=	actualHP - 7;
		}
		else if(PlayerScript.PlayerLevel >= 20)
		{
			actualHP					=	actualHP - 9;
		}
		else
		{
			actualHP					=	actualHP - 5;
		}
	}
	public void DownHPe()
	{
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP					=	actualHP - 9;
		}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP					=	actualHP - 11;
		}
		else if(PlayerScript.PlayerLevel >= 20)
		{
			// At level 20 or above each BulletE hit removes 14, so 65 HP drops to 9 after four
			// hits and to -5 on the fifth.
			actualHP					=	actualHP - 14;
		}
		else
		{
			actualHP					=	actualHP - 9;
		}
	}
	//Check EnemyHP
	public void CheckHP()
	{
		// Death is delayed 0.1 s. A second hit in that window queues no second EnemyDefeat call.
		enemyDefeated					=	false;
		if(actualHP							<=	0)
		{
			if(!IsInvoking("EnemyDefeat"))
				Invoke("EnemyDefeat",0.1f);
		}
		else
		{
			// The damage clip plays only for hits that leave HP above 0.
			audioSource.clip			=	soundDamage;
			audioSource.Play();
		}
	}
	//Enemy is dead
	public void EnemyDefeat()
	{
		// Destroy takes effect at the end of the frame, so the particle spawn, the orb check and
		// the experience grant below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, 		  EnDefPartic.rotation);
		if(i == 2)
		{
			Instantiate(OrbePrefab, 		    SpawnOrbe.position, 		    SpawnOrbe.rotation);
		}
		// Each call adds 75 to PlayerScript.PlayerExp.
		PlayerScript.PlayerExp		=	PlayerScript.PlayerExp + 75;
	}
	//KnockBack
	IEnumerator OutOfKnockBack()
	{
		// This clears only flags already true when it reaches them: EnemyOnKnockBack after 0.5 s,
		// then EnemyKnockBack after a further 1.5 s.
		if(EnemyOnKnockBack)
		{
			yield return new WaitForSeconds(0.5f);
			EnemyOnKnockBack		=	false;
		}
		if(EnemyKnockBack)
		{
			yield return new WaitForSeconds(1.5f);
			EnemyKnockBack			=	false;
		}
	}
	IEnumerator ChangeColorEnemy()
	{
		// A hit sets alpha to 75/255 for 2 s and then restores full opacity. With overlapping
		// hits, the earliest coroutine restores opacity first, even while a later hit's 2 s is
		// still running.
		Color AlphaEnemyColor		=	new Color(1, 1, 1, 75f/255f);
		spriteRenderer.color		=	AlphaEnemyColor;
		yield return new WaitForSeconds(2f);
		Color inicialEnemyColor		=	new Color(1, 1, 1, 1f);
		spriteRenderer.color		=	inicialEnemyColor;
	}
	
	//Gizmos
	private void OnDrawGizmos()
	{
		// These green circles for all five radii are drawn in the editor only and do not affect
		// play.
		Gizmos.color 				=	Color.green;
		Gizmos.DrawWireSphere(						    transform.position,     rangeVision);
		Gizmos.DrawWireSphere(						    transform.position,     rangeShoot);
		Gizmos.DrawWireSphere(						    transform.position,     rangeClose);
		Gizmos.DrawWireSphere(						    transform.position,     rangeAttack);
		Gizmos.DrawWireSphere(						    transform.position,     rangePersecution);
	}
}
