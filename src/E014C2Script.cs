/*
 * Drives one enemy each physics step. It measures the distance to the object tagged Player, walks
 * toward a point one unit left of the player while within rangeVision and free to move, and turns
 * to face the player. It then sets the E014CMove animator bool and fires a projectile when within
 * rangeAttack, with Attacking and CanAttack gating shots through the Attack and CanMove flags.
 * Bullet triggers lower actualHP by tag and PlayerScript.PlayerLevel, and CheckHP then queues
 * EnemyDefeat, which spawns particles, sometimes an orb, and adds experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E014C2Script : MonoBehaviour
{
	public float MaxHP = 175f;
	public float enemySpeed = 2f;
	public float rangeVision = 5f;
	public float rangeClose = 1f;
	public float rangeShoot = 1f;
	public float rangeAttack = 2.5f;
	public float rangePersecution = 3.5f;

	private Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;

	/// <summary>
	/// Replaced in Start by the Rigidbody2D on this object, whatever the Inspector held.
	/// </summary>
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float actualHP;

	/// <summary>
	/// Drop phase cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat leaves an orb only when it is 2.
	/// </summary>
	int i;

	/// <summary>
	/// Holds a distance to the player, not a position; recomputed at the top of each FixedUpdate.
	/// </summary>
	public float playerPos;

	/// <summary>
	/// faceLeft and enemyDefeated are static, so every instance of this class shares them; the other
	/// flags belong to each enemy of this type.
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

	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject OrbePrefab;
	public GameObject ProjectilPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;

	/// <summary>
	/// EnemyPos is the position saved at the last shot or at Start; EnemyPosMove is the position
	/// saved at the end of the previous FixedUpdate.
	/// </summary>
	public Vector2 EnemyPos;
	public Vector2 EnemyPosMove;
	public float EnemyOnMove;
	public float EnemyOnMovefloat;

	void Start()
	{
		// This setting applies to the whole physics scene, not only this enemy.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();

		// Passing through Vector2 sets z to 0 and keeps x and y.
		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;

		CanMove = true;
		Attack = false;

		// Needs an object tagged Player in the scene, because the result is dereferenced at once.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		EnemyPos = new Vector2(this.transform.position.x, this.transform.position.y);

		EnemyOnMove = 0;
	}

	void FixedUpdate()
	{
		playerPos = Vector2.Distance(player.position, rb2D.position);

		// The next test sets enemySpeed in both branches, so the final speed is 0 only within
		// rangeClose: at distance 0.8 it is 0, at 3 it is 2, whether knocked back or not.
		if (EnemyOnKnockBack)
		{
			enemySpeed = 0;

		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = 2;
		}

		if (playerPos <= rangeClose)
		{
			enemySpeed = 0;

		}
		else
		{
			enemySpeed = 2;
		}


		if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
		{
			// Aims one unit left of the player; MoveTowards never overshoots, so at speed 2 and a
			// 0.02 s step the enemy moves at most 0.04 units.
			Vector2 targetPosition = new Vector2(player.position.x - 1, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}

		// The third branch runs only when the distance equals rangeAttack or PlayerScript.ToEvent
		// is nonzero; with defaults, at distance 0.8 during an event OnRange goes false, while at
		// exactly 2.5 with ToEvent 0 no branch changes it.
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
			animator.SetBool("E014CMove", false);
		}

		// Equal x leaves scale and faceLeft unchanged; faceLeft is static, so it reflects
		// whichever enemy ran this last.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1.0f, 1f, 1f);
			faceLeft = false;
		}

		// EnemyOnMove becomes 1 once the position saved last step differs from EnemyPos; only
		// Attacking resets it to 0.
		if (EnemyPosMove != EnemyPos)
		{
			EnemyOnMove = 1;
		};

		// Each later SetBool overwrites the earlier one, so CanMove decides true or false
		// regardless of EnemyOnMove, and then being within rangeClose or at least rangeVision away
		// forces false.
		if (EnemyOnMove == 1)
		{
			animator.SetBool("E014CMove", true);
		}
		else
		{
			animator.SetBool("E014CMove", false);
		}

		if (CanMove == true)
		{
			animator.SetBool("E014CMove", true);
		}


		if (CanMove == false)
		{
			animator.SetBool("E014CMove", false);
		}


		if (playerPos <= rangeClose)
		{
			animator.SetBool("E014CMove", false);
		}

		if (playerPos >= rangeVision)
		{
			animator.SetBool("E014CMove", false);
		}

		// Started every step; a run returns at once unless i is 0.
		StartCoroutine(RandomizeDrop());
		Attacking();

		EnemyPosMove = new Vector2(this.transform.position.x, this.transform.position.y);

		EnemyOnMovefloat = EnemyOnMove;

	}

	/// <summary>
	/// One shot per cycle: Attack stays true for 3 s and CanMove false for the first 0.5 s, halting
	/// the walk while the shot leaves.
	/// </summary>
	void Attacking()
	{
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
		{
			Attack = true;
			CanMove = false;
			EnemyOnMove = 0;
			animator.SetBool("E014CMove", false);

			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

			EnemyPos = this.transform.position;
			StartCoroutine(CanAttack());
		}
	}

	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	/// <summary>
	/// A run started while i is 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0
	/// after 2 s more.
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
	/// A collider has one tag, so at most one bullet branch runs per contact, and each needs
	/// EnemyKnockBack false; the branches differ only in which damage method runs.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Bullet" && EnemyKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletB" && EnemyKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletC" && EnemyKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletD" && EnemyKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletE" && EnemyKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// Touching the player sets PlayerScript.cgType to 1 only while PlayerScript.OnHG is 0.
		if (col.tag == "Player")
		{
			if (PlayerScript.OnHG == 0f)
			{
				PlayerScript.cgType = 1f;
			}
		}
	}

	/// <summary>
	/// Damage by player level: below 15 takes 1, 15 to 19 takes 2, 20 and up takes 3; at level 20,
	/// 175 HP is 1 after 58 hits and falls below 0 on the 59th.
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

	/// <summary>
	/// Same level bands, dealing 2, 2, 3 and 5.
	/// </summary>
	public void DownHPb()
	{
		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 2;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 3;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 5;
		}
		else
		{
			actualHP -= 2;
		}
	}

	/// <summary>
	/// Same bands, dealing 3, 3, 5 and 6.
	/// </summary>
	public void DownHPc()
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

	/// <summary>
	/// Same bands, dealing 5, 5, 7 and 9.
	/// </summary>
	public void DownHPd()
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

	/// <summary>
	/// Same bands, dealing 9, 9, 11 and 14; at level 20 a 175 HP enemy falls on the 13th hit.
	/// </summary>
	public void DownHPe()
	{
		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
		{
			actualHP -= 9;
		}
		else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			actualHP -= 11;
		}
		else if (PlayerScript.PlayerLevel >= 20)
		{
			actualHP -= 14;
		}
		else
		{
			actualHP -= 9;
		}
	}

	/// <summary>
	/// Defeat is delayed by 0.1 s; hits landing in that window lower HP again but queue no
	/// second EnemyDefeat call.
	/// </summary>
	public void CheckHP()
	{
		// Cleared on every check, for every enemy of this type, since the flag is static.
		enemyDefeated = false;

		if (actualHP <= 0)
		{
			if (!IsInvoking("EnemyDefeat"))
				Invoke("EnemyDefeat", 0.1f);
		}
		else
		{
			// The damage sound plays only for hits that leave HP above 0.
			audioSource.clip = soundDamage;
			audioSource.Play();
		}
	}

	public void EnemyDefeat()
	{
		// Destroy takes effect at the end of the frame, so the spawns and the 95 experience below
		// still happen.
		Destroy(this.gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}



		PlayerScript.PlayerExp += 95;
	}

	/// <summary>
	/// Clears EnemyOnKnockBack after 0.2 s if it was set, then EnemyKnockBack after a further 1.5
	/// s; a flag already false is neither waited on nor touched.
	/// </summary>
	IEnumerator OutOfKnockBack()
	{
		if (EnemyOnKnockBack == true)
		{
			yield return new WaitForSeconds(0.2f);
			EnemyOnKnockBack = false;
		}
		if (EnemyKnockBack == true)
		{
			yield return new WaitForSeconds(1.5f);
			EnemyKnockBack = false;
		}
	}

	/// <summary>
	/// Fades to alpha 75/255, about 0.29, for 2 s; with overlapping hits, the earliest run restores
	/// full opacity 2 s after its own hit.
	/// </summary>
	IEnumerator ChangeColorEnemy()
	{
		spriteRenderer.color = new Color(1f, 1f, 1f, 75f / 255f);
		yield return new WaitForSeconds(2);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1);
	}

	/// <summary>
	/// Shows the five ranges in the editor as green wire spheres around the enemy.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeShoot);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
