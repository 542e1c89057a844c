/*
 * A stationary enemy that fires Enemy03BulletPrefab while the player is within rangeShoot, waiting
 * 2.5 seconds between shots. A hit from one of five bullet tags costs HP by an amount picked from
 * the tag and PlayerScript.PlayerLevel. Each counted hit then gives one second of immunity with a
 * faded sprite. At zero HP the enemy is destroyed 0.1 s later, adds experience, and drops an orb
 * only if RandomizeDrop is in its last phase.
 */
using System.Collections;
using UnityEngine;

public class Enemy03AUpScript : MonoBehaviour
{
	// Rango
	public float rangeClose = 1f;
	public float rangeShoot = 3f;
	public float rangeAttack = 5f;
	// Cuerpo e info
	public Collider2D colaider;
	public Animator animator;
	public SpriteRenderer spriteRenderer;
	// Target info
	public float playerPos;
	public Transform player;
	public float actualHP;
	/// <summary>
	/// Only enemyDefeated is static and shared by every instance of this class. OnRange, the attack
	/// cooldown (OnAttack) and the immunity (EnemyOnKnockBack) are per enemy.
	/// </summary>
	public bool OnRange;
	public bool OnAttack;
	public float MaxHP = 9f;
	// Morir y sacar particula
	public GameObject EnemyDefeatParticlesPrefab;
	public Transform EnDefPartic;
	public Transform PointImpact;
	public GameObject HitParticlesPrefab;
	// Disparo y objeto disparado
	public Transform ProjectilSpawn;
	public GameObject Enemy03BulletPrefab;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	// Orbe de nivel
	public GameObject OrbePrefab;
	public Transform SpawnOrbe;
	// Dropeo aleatorio
	private int i = 0;
	// Sonido de daño
	public AudioSource audioSource;
	public AudioClip soundDamage;

	void Start()
	{
		// This layer pair is ignored by the whole 2D physics world, not only by this object, and
		// the setting remains after this enemy is gone.
		Physics2D.IgnoreLayerCollision(9, 10);
		actualHP = MaxHP;
		// Writing a Vector2 back into position sets z to 0 and keeps x and y.
		transform.position = new Vector2(transform.position.x, transform.position.y);
		// enemyDefeated is static, so each new enemy of this class clears it for all existing
		// ones.
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		OnAttack = false;
	}

	void FixedUpdate()
	{
		playerPos = Vector2.Distance(player.position, transform.position);
		// The comparison is strict: with the default rangeShoot of 3, a player exactly 3 units
		// away is not shot at.
		if (playerPos < rangeShoot && !OnAttack && PlayerScript.ToEvent == 0f)
		{
			Attack();
		}
		// A new coroutine starts every physics step. Only those that begin while i is 0 move the
		// counter; the rest end at once.
		StartCoroutine(RandomizeDrop());
	}

	private void Attack()
	{
		OnAttack = true;
		Instantiate(Enemy03BulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		StartCoroutine(CanAttack());
	}

	private IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(2.5f);
		OnAttack = false;
	}

	/// <summary>
	/// Cycles i through its values over four seconds: 1 after 1 s, 2 after 2 s, and back to 0 after
	/// 4 s. EnemyDefeat reads i, so an orb drops only when death falls in that last two-second
	/// window.
	/// </summary>
	private IEnumerator RandomizeDrop()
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

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			// EnemyKnocbak must set the flag before OutOfKnockBack starts. That coroutine checks
			// the flag on its first run and ends without clearing it if the flag is false.
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		// Contact with the player only writes PlayerScript.cgType, and only while
		// PlayerScript.OnHG is 0. No damage or immunity is applied here.
		if (col.tag == "Player" && PlayerScript.OnHG == 0f)
		{
			PlayerScript.cgType = 4f;
		}
	}

	/// <summary>
	/// Damage is 1 below level 15, 2 from 15 to 19, and 3 from 20 up. Levels under 5 fall to the
	/// final else and take the same 1 as levels 5 to 14. With MaxHP 9, a level 10 player needs nine
	/// Bullet hits.
	/// </summary>
	public void DownHP()
	{
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
		{
			actualHP -= 1f;
		}
		else
		{
			if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
			{
				actualHP -= 2f;
			}
			else
			{
				if (PlayerScript.PlayerLevel >= 20f)
				{
					actualHP -= 3f;
				}
				else
				{
					actualHP -= 1f;
				}
			}
		}
	}

	public void DownHPb()
	{
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
		{
			actualHP -= 3f;
		}
		else
		{
			if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
			{
				actualHP -= 5f;
			}
			else
			{
				if (PlayerScript.PlayerLevel >= 20f)
				{
					actualHP -= 6f;
				}
				else
				{
					actualHP -= 3f;
				}
			}
		}
	}

	public void DownHPc()
	{
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
		{
			actualHP -= 3f;
		}
		else
		{
			if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
			{
				actualHP -= 5f;
			}
			else
			{
				if (PlayerScript.PlayerLevel >= 20f)
				{
					actualHP -= 6f;
				}
				else
				{
					actualHP -= 3f;
				}
			}
		}
	}

	/// <summary>
	/// This is the heaviest table: 9, 12 or 15. At level 3 a single BulletD hit takes actualHP from
	/// 9 to 0.
	/// </summary>
	public void DownHPd()
	{
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
		{
			actualHP -= 9f;
		}
		else
		{
			if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
			{
				actualHP -= 12f;
			}
			else
			{
				if (PlayerScript.PlayerLevel >= 20f)
				{
					actualHP -= 15f;
				}
				else
				{
					actualHP -= 9f;
				}
			}
		}
	}

	public void DownHPe()
	{
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
		{
			actualHP -= 7f;
		}
		else
		{
			if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
			{
				actualHP -= 9f;
			}
			else
			{
				if (PlayerScript.PlayerLevel >= 20f)
				{
					actualHP -= 12f;
				}
				else
				{
					actualHP -= 7f;
				}
			}
		}
	}

	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0f)
		{
			// Defeat is delayed by 0.1 s. The one-second immunity set right after this stops
			// further hits from scheduling it again in that time.
			Invoke("EnemyDefeat", 0.1f);
		}
	}

	public void EnemyDefeat()
	{
		// Destroy takes effect at the end of the frame, so the particle, orb and experience lines
		// below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		PlayerScript.PlayerExp += 40f;
	}

	private void EnemyKnocbak()
	{
		if (!enemyDefeated && !EnemyOnKnockBack)
		{
			EnemyOnKnockBack = true;
		}
	}

	private IEnumerator OutOfKnockBack()
	{
		if (EnemyOnKnockBack)
		{
			yield return new WaitForSeconds(1f);
			EnemyOnKnockBack = false;
		}
	}

	private IEnumerator ChangeColorEnemy()
	{
		// Alpha of about 0.29 lasts one second, the same length as the hit immunity.
		Color enemy03Color = new Color(1f, 1f, 1f, 0.29411766f);
		spriteRenderer.color = enemy03Color;
		yield return new WaitForSeconds(1f);
		enemy03Color = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = enemy03Color;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// These circles are drawn in the editor only and do not affect play.
		Gizmos.DrawWireSphere(transform.position, rangeShoot);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
	}
}
