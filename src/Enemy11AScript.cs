/*
 * Each physics step it measures the distance to the player, chases within rangePersecution while
 * no shot is cooling down, updates OnRange against rangeAttack and faces the player. It then calls
 * Attacking, which fires one projectile and raises the E011A animator bool for 2.5 s. Hits from
 * the five bullet tags run particles, a level-scaled DownHP variant, CheckHP, knockback and a
 * fade, and EnemyOnKnockBack ignores further hits for 1 s. Defeat is deferred 0.1 s, grants 15
 * experience and drops an orb only while RandomizeDrop holds i at 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranged enemy that chases the player within rangePersecution and fires while inside rangeAttack,
/// with a 2.5 s cooldown. Only its facing and defeat flags are static and shared by all instances.
/// </summary>
public class Enemy11AScript : MonoBehaviour
{
	public float enemySpeed = 1.5f;
	public float rangeVision = 6f, rangeClose = 1f, rangeAttack = 3f, rangePersecution = 5;
	/// <summary>
	/// Assigned in the inspector rather than looked up in Start, so FixedUpdate throws a
	/// NullReferenceException if it is left empty.
	/// </summary>
	public Transform player;
	public Rigidbody2D rb2D;

	public SpriteRenderer spriteRenderer;
	public Animator animator;

	private int i = 0;

	public float playerPos;

	public static bool faceLeft;

	public bool OnRange;

	/// <summary>
	/// True for the 2.5 s cooldown; it also halts chasing, so the enemy stands still after each
	/// shot.
	/// </summary>
	public bool Attack;

	public float MaxHP = 14f;
	public float actualHP;

	public GameObject EnemyDefeatParticlesPrefab;
	public Transform EnDefPartic;

	public Transform PointImpact;

	public GameObject HitParticlesPrefab;

	public GameObject ProjectilPrefab;
	public Transform ProjectilSpawn;

	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;

	public GameObject OrbePrefab;
	public Transform SpawnOrbe;

	public AudioSource audioSource;
	public AudioClip soundDamage;
	void Start()
	{

		// Global setting for these two layers, the same call Enemy10Script makes.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		actualHP = MaxHP;

		rb2D = GetComponent<Rigidbody2D>();
		// Assigning a Vector2 converts it with z = 0, placing the enemy on z = 0.
		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
	}

	void FixedUpdate()
	{
		playerPos = Vector2.Distance(player.position, rb2D.position);

		if (EnemyOnKnockBack)
		{
			enemySpeed = 0;
		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = 1.5f;
		}

		// Unlike Enemy10Script, chasing continues right up to the player; only knockback, a
		// cooldown or a nonzero ToEvent stops it. At speed 1.5 and a 0.02 s timestep each step
		// moves 0.03 units.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
		{
			Vector2 faceMove = new Vector2(player.position.x, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards(rb2D.position, faceMove, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}


		if (playerPos <= rangeClose)
		{
			enemySpeed = 0;
		}
		else
		{
			enemySpeed = 1.5f;
		}


		// OnRange keeps its old value when playerPos equals rangeAttack exactly, or when ToEvent
		// is nonzero and playerPos lies between rangeClose and rangeAttack; below rangeClose with
		// an event running it becomes false.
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

		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);

			faceLeft = false;
		}

		// Called every step; the guard inside Attacking decides whether a shot fires.
		Attacking();
		StartCoroutine(RandomizeDrop());
	}

	void Attacking()
	{
		if (OnRange && !Attack && PlayerScript.ToEvent == 0)
		{
			Attack = true;
			// E011A stays true until CanAttack clears it together with Attack, so the animation
			// covers the whole cooldown.
			animator.SetBool("E011A", true);
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			StartCoroutine(CanAttack());

		}


	}

	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(2.5f);
		Attack = false;
		animator.SetBool("E011A", false);

	}

	public void SpawnProjectil()
	{
	}

	void CheckMoving()
	{
	}

	/// <summary>
	/// Same 4 s cycle as in Enemy10Script: i becomes 1, then 2, then 0 after 1, 1 and 2 s, and runs
	/// started while i is not 0 end at once.
	/// </summary>
	IEnumerator RandomizeDrop()
	{
		if (i == 0)
		{

			// waits 1 second
			yield return new WaitForSeconds(1f);
			// counter to function 1
			i = 1;

			if (i == 1)
			{
				// waits 1 second
				yield return new WaitForSeconds(1f);
				// counter to function 2
				i = 2;

				if (i == 2)
				{
					// waits 2 seconds
					yield return new WaitForSeconds(2f);

					// reset to drop 1
					i = 0;
				}
			}
		}
	}
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Bullet")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHP();
				CheckHP();
				// Knockback must be set before OutOfKnockBack starts, or the coroutine would find
				// it false and exit, leaving the enemy stuck in knockback.
				EnemyKnocbak();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}


		}
		if (col.tag == "BulletB")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPb();

				CheckHP();
				EnemyKnocbak();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}

		}

		if (col.tag == "BulletC")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPc();


				CheckHP();
				EnemyKnocbak();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());

			}


		}

		if (col.tag == "BulletD")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPd();


				CheckHP();
				EnemyKnocbak();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());

			}


		}

		if (col.tag == "BulletE")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPe();


				CheckHP();
				EnemyKnocbak();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());

			}


		}


		if (col.tag == "Player" && PlayerScript.OnHG == 0)
		{
			// Writes 13 here, where Enemy10Script writes 12.
			PlayerScript.cgType = 13f;
		}
	}
	/// <summary>
	/// With 14 MaxHP and a Bullet dealing 1 below level 15, the enemy needs 14 hits, spread over at
	/// least 13 s by the 1 s knockback.
	/// </summary>
	public void DownHP()
	{


		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 1;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 2;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 3;
		}
		else
		{
			actualHP -= 1;
		}
	}


	public void DownHPb()
	{


		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 3;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 5;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 6;
		}
		else
		{
			actualHP -= 3;
		}
	}

	public void DownHPc()
	{


		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 5;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 7;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 9;
		}
		else
		{
			actualHP -= 5;
		}
	}

	public void DownHPd()
	{


		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 4;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 6;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 9;
		}
		else
		{
			actualHP -= 4;
		}
	}


	/// <summary>
	/// At level 20 or higher a BulletE deals 12, leaving 2 of 14 HP, so even the heaviest shot
	/// needs two hits.
	/// </summary>
	public void DownHPe()
	{


		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 7;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 9;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 12;
		}
		else
		{
			actualHP -= 7;
		}
	}

	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0)
		{
			Invoke("EnemyDefeat", 0.1f);

		}


	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the particles, orb and 15 experience below
	/// are still produced.
	/// </summary>
	public void EnemyDefeat()
	{
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		PlayerScript.PlayerExp += 15f;

	}

	void EnemyKnocbak()
	{

		if (!enemyDefeated && !EnemyOnKnockBack)
		{
			EnemyOnKnockBack = true;
		}

	}

	IEnumerator OutOfKnockBack()
	{
		if (EnemyOnKnockBack)
		{
			yield return new WaitForSeconds(1f);
			EnemyOnKnockBack = false;
		}
	}

	/// <summary>
	/// The 2 s fade outlasts the 1 s knockback, so the sprite can still be translucent when hits
	/// are accepted again.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{

		spriteRenderer.color = new Color(1f, 1f, 1f, 0.294117659f);
		yield return new WaitForSeconds(2f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
	void OnDrawGizmos()
    {

		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);

		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
