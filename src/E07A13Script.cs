/*
 * Runs one ranged enemy. Each physics step it updates its floating health bar, checks which side
 * the player is on, and fires a projectile when the player is within rangeAttack, then waits two
 * seconds before it can fire again. Trigger contacts are sorted by tag into damage methods. Each
 * hit lowers actualHP, passes the new fraction to the bar through RefreshHP, and starts brief
 * invulnerability and flash coroutines. Start must run first because it scales MaxHP and PLDamage
 * from the player's level and finds the player. At zero HP, EnemyDefeat runs 0.1 s later to spawn
 * effects and drops and to reward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E07A13Script : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public Animator animator;

	public Rigidbody2D rb2D;
	public Collider2D colaider;

	private Transform player;
	/// <summary>
	/// Drop cycle counter that RandomizeDrop steps through 0, 1, 2 and back to 0; an orb drops only
	/// if defeat happens while it is 2.
	/// </summary>
	int i = 0;
	public float DropRecovery;
	public float[] RandomDrop;
	public float playerPos;
	public float rangeVision = 6f;
	public float rangeClose = 1f;
	public float rangeAttack = 2f;

	/// <summary>
	/// faceLeft is static, so every E07A13Script in the scene reads and writes the same value.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;

	public float MaxHP = 29f;
	public float actualHP;
	private float inicialSpeed = 2f;
	/// <summary>
	/// Bar speed in fill units per second; at a 0.02 s fixed step MoveTowards may move 2 units,
	/// more than the whole 0..1 fill range, so the bar reaches its target in one step.
	/// </summary>
	private float speed = 100f;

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

	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;

	public AudioSource audioSource;
	public AudioClip soundDamage;

	Transform colPos;

	public float PLD;
	public float PLDamage;
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	/// <summary>
	/// Target fill fraction for the HP bar; RefreshHP writes it and EnemyHPController moves the bar
	/// toward it.
	/// </summary>
	float actualState;
	public Transform CanvasPos;
	public GameObject CanvasE;

	public float test;
	// Start is called before the first frame update
	void Start()
	{
		PLD = PlayerScript.PlayerLevel;
		EnemyMaxHP();
		// This setting applies to the whole 2D physics world, so it affects every object on layers
		// 9 and 10, not only this enemy.
		Physics2D.IgnoreLayerCollision(9, 10, true);
		actualHP = MaxHP;
		RefreshHP(actualHP / MaxHP);

		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		Attack = false;
		// Needs an object tagged Player to exist when Start runs; otherwise the search returns
		// null and the .transform access throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1;
		// actualHP equals MaxHP at this point, so the bar starts full at 1.
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
	}
	private void FixedUpdate()
	{
		animator.SetBool("Move", true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();

		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

		// Distance from the rigidbody to the player decides the attack; Attack is false only once
		// the CanAttack cooldown has ended.
		playerPos = Vector2.Distance(player.position, rb2D.position);
		if (playerPos <= rangeAttack && Attack == false)
		{
			if (PlayerScript.ToEvent == 0)
			{
				Attacking();
			}
		}
		// Scale and canvas size are set only when the player is to the left; to the right only the
		// flag changes, and at equal x nothing changes.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if (player.position.x > transform.position.x)
		{
			faceLeft = false;
		}
		// A new RandomizeDrop starts every physics step; one started while i is 1 or 2 ends at
		// once, so i moves to 1 after 1 s, to 2 a second later, and back to 0 two seconds after
		// that.
		StartCoroutine(RandomizeDrop());
		// Integer Random.Range excludes the upper bound, so a is an index from 0 to Length-1; an
		// empty array yields 0.
		int a = Random.Range(0, RandomDrop.Length);
		test = a;
	}
	/// <summary>
	/// Fires one projectile and blocks further attacks for two seconds through CanAttack.
	/// </summary>
	void Attacking()
	{
		Attack = true;
		animator.SetTrigger("E07ATrigger");
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		StartCoroutine(CanAttack());
	}
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(2f);
		Attack = false;
	}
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
	private void OnTriggerEnter2D(Collider2D col)
	{
		// Gatling hits wait on the longer 0.3 s EnemyKnockBack flag and spawn particles where the
		// bullet is; every other damaging tag waits on the 0.1 s EnemyOnKnockBack flag and uses
		// PointImpact.
		if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
		{
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			// The invulnerability window opens after CheckHP, so a killing hit still schedules
			// EnemyDefeat.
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
		if (col.tag == "Player")
		{
			if (PlayerScript.OnHG != 0)
			{

			}
		}
	}
	/// <summary>
	/// Subtracts PLDamage and sends the new fraction to the bar; clamping to 0 happens later in
	/// EnemyHPController.
	/// </summary>
	public void DownHP()
	{
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPG()
	{
		actualHP -= 20f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPS()
	{
		actualHP -= 18f;
		RefreshHP(actualHP / MaxHP);
	}
	/// <summary>
	/// At player level 3 PLDamage is 6.5, so this hit removes 13.5 of the 29 HP.
	/// </summary>
	public void DownHPb()
	{
		actualHP -= PLDamage + 7f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP -= PLDamage + 9f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP -= PLDamage + 5f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP -= PLDamage + 6f;
		RefreshHP(actualHP / MaxHP);
	}
	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// PLDamage = 2 × level + 0.5; level 3 gives 6.5.
		PLDamage = ((PLD * 2f) + 1f) - 0.5f;
		if (PlayerScript.PlayerLevel < 5f)
		{
			// Every branch assigns the same formula, so MaxHP = 4 × level + 16 at any level; level
			// 3 gives (6.5 + 0.5) × 2 + 15 = 29.
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
		if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
		if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
		if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
		if (PlayerScript.PlayerLevel >= 25f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) + 15f;
		}
	}
	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0)
		{
			// Defeat is delayed 0.1 s through Invoke; the damage sound plays only for hits that
			// leave HP above 0.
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
	void EnemyHPController()
	{
		// Moves the fill toward actualState by at most Time.deltaTime × speed per call; inside
		// FixedUpdate deltaTime is the fixed step.
		if (EnemyHPBarr.fillAmount != actualState)
		{
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}

		// Clamps HP into 0..MaxHP after damage is applied; the fraction already sent to the bar
		// may be below 0.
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
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		// Only an exact value of 1 spawns the recovery item.
		if (DropRecovery == 1)
		{
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.PlayerExp += 15f;
		PlayerScript.Score += 12f;
	}
	IEnumerator OutOfKnockBack()
	{
		// EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s in total.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}
	/// <summary>
	/// Flashes the sprite: a yellow tint for 0.1 s, then partial transparency for 0.1 s, then plain
	/// white.
	/// </summary>
	IEnumerator ChangeColorEnemy()
	{
		//Cambio de color inicial
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
		// Transcurre un tiempo
		yield return new WaitForSeconds(.1f);
		//cambia el color a semitransparente
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		// Transcurre un tiempo
		yield return new WaitForSeconds(.1f);
		//Regresa al color natural del Sprite
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
}
