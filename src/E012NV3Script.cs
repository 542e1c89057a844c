/*
 * Controls one enemy that pursues and fires at the player. Start derives its health and
 * plain-bullet damage from the player's level, locates the Player-tagged object and sets the
 * health bar full. Each physics step it then moves toward the player, faces it, fires on a
 * two-second cooldown and eases the bar toward the health fraction that RefreshHP stores. Trigger
 * contacts remove HP by tag and start knockback and flash coroutines. CheckHP then plays a hurt
 * sound or schedules EnemyDefeat, which spawns drops and raises PlayerScript's static experience
 * and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012NV3Script : MonoBehaviour
{
	public float enemySpeed = 3f;

	public float enemyStandardSpeed = 3f;
	
	public float rangeVision = 6f;

	public float rangeClose = 1f;

	public float rangeAttack = 2f;
	
	public float rangePersecution = 6.5f;
	
	public SpriteRenderer spriteRenderer;

	public Animator animator;

	public Rigidbody2D rb2D;

	public Collider2D colaider;

	private Transform player;

	public float closeSpeed;

	/// <summary>
	/// Counter cycled by RandomizeDrop; it decides whether EnemyDefeat spawns an orb.
	/// </summary>
	private int i;

	public float DropRecovery;

	public float[] RandomDrop;

	public float playerPos;
	
	/// <summary>
	/// Static, so every instance of this class shares it.
	/// </summary>
	public static bool faceLeft;

	public bool OnRange;

	public bool Attack;

	public float MaxHP = 40f;

	private float inicialSpeed = 2f;

	/// <summary>
	/// Fill change allowed per second; with a 0.02 s fixed step the bar can reach its target in a
	/// single step.
	/// </summary>
	private float speed = 100f;

	public float actualHP;
	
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
	
	public static bool enemyDefeated;

	/// <summary>
	/// Set for 0.1 s after a hit by OutOfKnockBack, which also holds EnemyKnockBack for 0.3 s. The
	/// gatling tag checks the longer flag and every other tag checks this one.
	/// </summary>
	public bool EnemyOnKnockBack;

	public bool EnemyKnockBack;

	public AudioSource audioSource;

	public AudioClip soundDamage;

	private Transform colPos;

	public float PLD;

	/// <summary>
	/// Plain-bullet damage of level * 3 + 0.5 from EnemyMaxHP; the lettered bullets add 1 to 5 on
	/// top.
	/// </summary>
	public float PLDamage;

	public Image EnemyHPBarr;

	public Text EnemyMaxHPtext;
	
	private float actualState;

	public Transform CanvasPos;

	public GameObject CanvasE;



	private void Start()
	{
		// Starting from the inspector default of 3, a flag of 1 lowers the standard speed to 2.
		if (GameStatusScript.EnemySpeedPurchased == 1f)
		{
			enemyStandardSpeed -= 1f;
		}
		else
		{
			enemyStandardSpeed = 2f;
		}
		
		PLD = PlayerScript.PlayerLevel;

		// Has to precede the actualHP assignment, which copies the MaxHP computed here.
		EnemyMaxHP();

		// A global physics setting: layers 9 and 10 stop colliding for all 2D objects, not only
		// this one.
		Physics2D.IgnoreLayerCollision(9, 10);

		actualHP = MaxHP;

		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;

		EnemyOnKnockBack = false;
		Attack = false;

		// Fails with an exception if no object is tagged Player.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		actualState = EnemyHPBarr.fillAmount;
		
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1;

		// This is the fill that sticks; since actualHP equals MaxHP, the bar begins at 1.
		EnemyHPBarr.fillAmount = actualHP/MaxHP;

		RefreshHP(actualHP/MaxHP);

	}

	private void FixedUpdate()
	{
		animator.SetBool("Move", true);

		EnemyMaxHPtext.text = MaxHP.ToString();

		EnemyHPController();

		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

		playerPos = Vector2.Distance(player.position, rb2D.position);

		if (EnemyOnKnockBack)
		{
			enemySpeed = closeSpeed;
		} 
		if (!EnemyOnKnockBack)
		{
			enemySpeed = enemyStandardSpeed;
		} 

		// Movement only happens inside rangePersecution, outside knockback and while
		// PlayerScript.ToEvent is 0. Each step is capped at enemySpeed * deltaTime, so a speed of
		// 2 and a 0.02 s step give at most 0.04 units.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0 )
		{
			Vector2 target = new Vector2(player.position.x, player.position.y);

			Vector2 newPos = Vector3.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

			rb2D.MovePosition(newPos);

			animator.SetBool("Move", true);
		}

		if (playerPos > rangePersecution)
		{
			animator.SetBool("Move", false);
		}

		if (playerPos < rangeClose)
		{
			enemySpeed = 0f;
			animator.SetBool("Move", false);
		}else
		{
			enemySpeed = 3f;
		}

		// CanAttack clears Attack two seconds after a shot, which limits the enemy to one
		// projectile per two seconds while the player is within rangeAttack.
		if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
		{
			Attacking();
		} 

		// The body's x scale flips to -1 when the player is to the right and back to +1 when it is
		// to the left, and the canvas follows at 0.2 size. If the x values are equal, the previous
		// facing is kept.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
		}

		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	private void Attacking()
	{
		// Raising the flag first keeps the next physics step from firing again.
		Attack = true;
		animator.SetTrigger("E07ATrigger");
		Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		StartCoroutine(CanAttack());
	}

	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(2);
		Attack = false;
	}

	private void CheckMoving()
	{
	}

	/// <summary>
	/// Holds i at 1 after one second, at 2 after two seconds and resets it to 0 after four. It does
	/// nothing when i is not 0 at the start.
	/// </summary>
	IEnumerator RandomizeDrop()
	{
		if(i == 0)
		{
			yield return new WaitForSeconds(1);
			i = 1;
			if(i == 1)
			{
				yield return new WaitForSeconds(1);
				i = 2;
				if(i == 2)
				{
					yield return new WaitForSeconds(2);
					i = 0;
				}

			}
		}
		
	}

 

	/// <summary>
	/// Every tag follows one pattern: particles, HP loss, CheckHP, then knockback and flash.
	/// BulletE deals PLDamage + 5, so at level 2, with PLDamage 6.5 and MaxHP 20, two BulletE hits
	/// (23 HP) defeat the enemy.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{

		if (col.tag == "BulletGatlingun"  && !EnemyKnockBack)
		{
			// Only the gatling tag places particles at the bullet itself; the others use
			// PointImpact.
			colPos = col.transform;
			Object.Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Splash" && !EnemyOnKnockBack)
		{
			Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}

	public void DownHP()
	{
		actualHP = actualHP - PLDamage;

		RefreshHP(actualHP/MaxHP);
	}

	public void DownHPG()
	{
		actualHP = actualHP - 20f;

		RefreshHP(actualHP/MaxHP);
	}
	public void DownHPS()
	{
		actualHP = actualHP - 12f;

		RefreshHP(actualHP/MaxHP);
	}

	public void DownHPb()
	{
		actualHP = actualHP - (PLDamage + 1f);

		RefreshHP(actualHP/MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - (PLDamage + 2f);

		RefreshHP(actualHP/MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - (PLDamage + 3f);

		RefreshHP(actualHP/MaxHP);
	}
	public void DownHPe()
	{
		actualHP = actualHP - (PLDamage + 5f);

		RefreshHP(actualHP/MaxHP);
	}
	/// <summary>
	/// EnemyDefeat is found by its name string through Invoke and runs 0.1 s later; if the enemy
	/// survives, the hurt clip plays instead.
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
	/// Clamps actualHP to 0..MaxHP after the hit methods have used it, so the stored target can go
	/// below 0; the Image keeps fillAmount within 0..1, so the bar still shows empty.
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
		if(actualHP < 0f)
		{
			actualHP = 0f;
		}
		
		
	}

	/// <summary>
	/// Because Destroy is deferred to the end of the frame, the spawn points below are still
	/// readable. The player gains 20 experience and 23 score at level 25 or above, and 16 and 19
	/// under level 25.
	/// </summary>
	public void EnemyDefeat()
	{
		 Destroy(gameObject);
		 Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		if (i == 2)
		{
			Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		// A recovery pickup appears only when this public value is exactly 1.
		if (DropRecovery == 1)
		{
			Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		if ( PlayerScript.PlayerLevel >= 25)
		{
			PlayerScript.PlayerExp += 20;
			PlayerScript.Score += 23;
		}
		if ( PlayerScript.PlayerLevel < 25f)
		{
			PlayerScript.PlayerExp += 16f;
			PlayerScript.Score += 19f;
		}
	}

	/// <summary>
	/// All six branches assign the same formula, which works out to MaxHP = 9 * level + 2. For
	/// example, level 10 gives PLDamage 30.5 and MaxHP (30.5 + 0.5) * 3 - 1 = 92.
	/// </summary>
	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;

		PLDamage = PLD * 3f + 1f - 0.5f;
		
		if (PlayerScript.PlayerLevel < 5f)
		{
			MaxHP = (PLDamage + 0.5f ) * 3f - 1f ; 
		}
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
		{
			MaxHP =  (PLDamage + 0.5f ) * 3f - 1f ;
		}
		if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
		{
			MaxHP = (PLDamage + 0.5f ) * 3f - 1f ;
		}
		if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
		{
			MaxHP =  (PLDamage + 0.5f ) * 3f - 1f ;
		}
		if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
		{
			MaxHP = (PLDamage + 0.5f ) * 3f - 1f ;
		}
		if (PlayerScript.PlayerLevel >= 25f)
		{
			MaxHP =  (PLDamage + 0.5f ) * 3f - 1f ;
		}
	}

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
	/// Tints the sprite with less blue for 0.1 s, then fades it to partial alpha for 0.1 s, and
	/// finally sets it to opaque white.
	/// </summary>
	IEnumerator ChangeColorEnemy()
	{
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);

        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
	
	/// <summary>
	/// Shows the vision, close, attack and persecution radii in the Scene view.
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
