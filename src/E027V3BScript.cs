/*
 * Each physics step measures the distance to the Player-tagged object, walks the Rigidbody2D
 * toward a point one unit left of it while within rangeVision, turns to face it, and fires
 * ProjectilPrefab once within rangeAttack before a 3 s cooldown. Tagged projectile triggers deduct
 * fixed HP, open a brief knockback window and flash the sprite, and the HP bar follows a target
 * fraction set by RefreshHP. Reaching 0 HP schedules EnemyDefeat, which spawns effects and drops,
 * credits PlayerScript with experience and score, and lowers the StageTimeScript enemy count
 * raised in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same behaviour as E027V3AScript, but its static flags are separate, so faceLeft and
/// enemyDefeated are shared only among B instances; the other flags belong to each enemy.
/// </summary>
public class E027V3BScript : MonoBehaviour
{
	private Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	
	public float MaxHP = 175f;
	public float enemySpeed = 2.5f;
	public float standardSpeed = 2.5f;
	public float actualHP;
	public float DropRecovery;

	public float[] RandomDrop;
	/// <summary>
	/// Drop timer advanced by RandomizeDrop; only a value of 2 at the moment of defeat yields an
	/// orb.
	/// </summary>
	private int i;

	public float playerPos;

	public float rangeVision = 6f;
	public float rangeClose = 1f, rangeShoot = 1f, rangeAttack = 2.5f, rangePersecution = 3.5f;

	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	/// <summary>
	/// Per-hit windows: EnemyOnKnockBack lasts 0.1 s and zeroes the speed, EnemyKnockBack lasts 0.3
	/// s and gates only BulletGatlingun hits.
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

	public AudioSource audioSource;
	public AudioClip soundDamage;

	public Vector2 EnemyPos;
	public Vector2 EnemyPosMove;
	public float EnemyOnMove;
	public float EnemyOnMovefloat;

	private Transform colPos;

	public float PLD;
	public float PLDamage;
	
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	
	private float inicialSpeed = 2f;
	/// <summary>
	/// With a 0.02 s fixed step, Time.deltaTime * speed is 2, more than the bar's whole range, so
	/// the fill reaches actualState in one step.
	/// </summary>
	private float speed = 100f;
	private float actualState;
	
	public Transform CanvasPos;

	public GameObject CanvasE;

	void Start()
	{
		StageTimeScript.NoEnemiesOnField++;

		PLD = PlayerScript.PlayerLevel;
		// The level-based MaxHP replaces the 175 field value before actualHP is filled from it.
		EnemyMaxHP();

		// Global setting that affects all objects on layers 9 and 10.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		actualHP = MaxHP;
		RefreshHP(actualHP / MaxHP);

		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		Attack = false;
		CanMove = true;

		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Copies the current fill into actualState; the RefreshHP at the end of Start sets the
		// target back to 1.
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1;
		//voltar o HP para o original
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}

	void FixedUpdate()
	{
		if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
		{
			standardSpeed -= 1f;
		}
		else if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
		{
			standardSpeed -= 0f;
		}
		else if (GameStatusScript.EnemySpeedPurchased == 0)
		{
			standardSpeed -= 0f;
		}

		animator.SetBool("Move",true);

		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();

		CanvasE.transform.position = new Vector2((CanvasPos).position.x, (CanvasPos.position.y + 1));

		playerPos = Vector2.Distance(player.position, rb2D.position);
		playerPos = Vector2.Distance(player.position, rb2D.position);

		// Speed is 0 during knockback, otherwise 1.5 with the purchase flag or 2.5; for example
		// 1.5 times a 0.02 s step moves 0.03 units.
		if (EnemyOnKnockBack)
		{
			enemySpeed = 0f;
		}
		else if (!EnemyOnKnockBack)
		{
			if (GameStatusScript.EnemySpeedPurchased == 1)
			{
				enemySpeed = 1.5f;
			}
			else
			{
				enemySpeed = 2.5f;
			}
		}

		if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
		{
			// The target sits one unit left of the player on either side.
			Vector2 target = new Vector2(player.position.x - 1, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}

		// During an event (ToEvent not 0) with the player between rangeClose and rangeAttack, no
		// branch runs and OnRange keeps its last value.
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

			animator.SetBool("E014CMove",false);
		}

		// Equal x positions leave the scale and the shared faceLeft as they were.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if(player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
		}

		// Later writes override earlier ones, so E014CMove ends true only when CanMove is true and
		// rangeClose < playerPos < rangeVision, before Attacking may clear it.
		if(EnemyPosMove != EnemyPos)
		{
			EnemyOnMove = 1f;
		}
		if(EnemyOnMove == 1)
		{
			animator.SetBool("E014CMove",true);
		}
		else if(EnemyOnMove != 1)
		{
			animator.SetBool("E014CMove",false);
		}

		if (CanMove == true)
		{
			animator.SetBool("E014CMove",true);
		}

		if (CanMove == false)
		{
			animator.SetBool("E014CMove",false);
		}

		if (playerPos <= rangeClose)
		{
			animator.SetBool("E014CMove",false);
		}

		if (playerPos >= rangeVision)
		{
			animator.SetBool("E014CMove",false);
		}

		EnemyHPController();
		// Started on each step; it advances i only when i is 0 at its start.
		StartCoroutine(RandomizeDrop());
		Attacking();

		// Compared with EnemyPos on the next step to mark movement since the last shot.
		EnemyPosMove = new Vector2(transform.position.x, transform.position.y);

		EnemyOnMovefloat = EnemyOnMove;
	}

	private void Attacking()
	{
		// Attack blocks new shots for the full 3 s of CanAttack, while CanMove comes back after
		// 0.5 s.
		if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
		{
			Attack = true;
			CanMove = false;

			EnemyOnMove = 0f;

			animator.SetBool("E014CMove", false);

			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

			EnemyPos = transform.position;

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
	/// i goes from 0 to 1 after 1 s, from 1 to 2 after another 1 s, and back to 0 after 2 s more.
	/// </summary>
	IEnumerator RandomizeDrop()
	{
		if (i == 0)
		{
			yield return new WaitForSeconds(1.0f);
			i = 1;
			if (i == 1)
			{
				yield return new WaitForSeconds(1.0f);
				i = 2;
				if (i == 2)
				{
					yield return new WaitForSeconds(2.0f);
					i = 0;
				}
			}
		}
	}

	/// <summary>
	/// Only the branch matching the collider's tag runs, and it is skipped while its knockback flag
	/// is set, so repeated contacts inside that window deal no damage.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{
		// The particles use the projectile's own transform here, not PointImpact.
		if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
		{
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Bullet" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletB" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());

			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletC" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());

			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletD" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());

			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletE" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());

			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Grenade" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Splash" && EnemyOnKnockBack == false)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}

	/// <summary>
	/// HP loss by method: DownHP 16, G 20, S 15, b 21, c 28, d 30, e 35. Example at level 25 (MaxHP
	/// 56): two BulletE hits leave 21, then -14, and the second one triggers defeat.
	/// </summary>
	public void DownHP()
	{
		actualHP = actualHP - 16;

		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPG()
	{
		actualHP = actualHP - 20;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPS()
	{
		//Splash
		actualHP = actualHP - 15;

		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPb()
	{
		actualHP = actualHP - 21;

		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - 28;

		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - 30;

		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP = actualHP - 35;

		RefreshHP(actualHP / MaxHP);
	}

	public void CheckHP()
	{
		enemyDefeated = false;

		// EnemyDefeat is called by name after 0.1 s; a hit that leaves HP above 0 plays
		// soundDamage instead.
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
	/// The clamp comes after RefreshHP, so a killing hit's negative fraction is already in
	/// actualState; fillAmount itself stays within 0 to 1.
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

	public void EnemyDefeat()
	{
		// Destroy is deferred until after the current update, so the spawns and counter changes
		// below still happen.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		//Random drop Orbe
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}

		if (DropRecovery == 1)
		{
			//Random drop recovery
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		//Total exp drop
		PlayerScript.PlayerExp += 20f;
		PlayerScript.Score += 36f;
		StageTimeScript.NoEnemiesOnField--;
	}

	/// <summary>
	/// Any level other than 10, 15, 20 or 25 yields 37, including level 5.
	/// </summary>
	void EnemyMaxHP()
	{
		if (PlayerScript.PlayerLevel == 5)
		{
			MaxHP = 37;
		}
		else if (PlayerScript.PlayerLevel == 10)
		{
			MaxHP = 42;
		}
		else if (PlayerScript.PlayerLevel == 15)
		{
			MaxHP = 47;
		}
		else if (PlayerScript.PlayerLevel == 20)
		{
			MaxHP = 52;
		}
		else if (PlayerScript.PlayerLevel == 25)
		{
			MaxHP = 56;
		}
		else
		{
			MaxHP = 37;
		}
	}

	/// <summary>
	/// EnemyOnKnockBack clears after 0.1 s, EnemyKnockBack after 0.3 s in total.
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
	/// A tint, then partial transparency, each for 0.1 s, ending at fully opaque white.
	/// </summary>
	IEnumerator ChangeColorEnemy()
	{
		Color c = new Color(1, 1, 0.6666667f, 1);
		spriteRenderer.color = c;
		yield return new WaitForSeconds(.1f);
		Color k = new Color(1, 1, 1, 0.7058824f);
		spriteRenderer.color = k;
		yield return new WaitForSeconds(.1f);
		Color b = new Color(1, 1, 1, 1);
		spriteRenderer.color = b;
	}

	/// <summary>
	/// Draws the four range rings in the editor only.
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
