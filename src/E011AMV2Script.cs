/*
 * Runs one ranged enemy: it chases the object tagged Player, fires projectiles, takes damage from
 * tagged projectiles, and on death leaves drops and rewards the player. Start sizes HP from the
 * player's level through EnemyMaxHP. Each physics step, FixedUpdate updates the floating HP bar,
 * chases, sets OnRange and facing, then calls Attacking. Hits arrive through OnTriggerEnter2D,
 * which applies a DownHP variant, runs CheckHP and starts the knockback and flash coroutines. The
 * knockback flags then gate further hits and chasing, and the bar follows health only through
 * actualState, which RefreshHP sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E011AMV2Script : MonoBehaviour
{
	public float MaxHP = 7f;
	public float enemySpeed = 3f;
	public float rangeVision = 6f;
	public float rangeClose = 1f;
	public float rangeShoot = 1f;
	public float rangeAttack = 3f;
	public float rangePersecution = 5f;
	public float actualHP;
	private Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	private float inicialSpeed = 2f;
	private float speed = 100f;
	private int i;
	public float DropRecovery;
	public float[] RandomDrop;
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static, so every instance of this class shares them; the
	/// knockback, range and attack flags belong to each enemy.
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
	public Transform SpawnDropRecovery;
	
	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject OrbePrefab;
	public GameObject ProjectilPrefab;
	public GameObject DropRecoveryPrefab;
	
	public AudioSource audioSource;
	public AudioClip soundDamage;
	public float PLD;
	public float PLDamage;
	private Transform colPos;
	
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	private float actualState;
	public Transform CanvasPos;
	public GameObject CanvasE;
	
	private void Start()
	{
		// Layer collision ignoring is a global Physics2D setting, so this call affects every
		// object on layers 9 and 10, not just this enemy.
		Physics2D.IgnoreLayerCollision(9, 10, ignore: true);
		EnemyMaxHP();
		// EnemyMaxHP has to run first so that actualHP starts from the level-scaled MaxHP instead
		// of the inspector value.
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
		// An object tagged Player must exist when Start runs, or FindGameObjectWithTag returns
		// null and reading transform throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1f;
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}

	private void FixedUpdate()
	{
		animator.SetBool("Move", value: true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

		playerPos = Vector2.Distance(player.position, rb2D.position);
		if (EnemyOnKnockBack)
		{
			enemySpeed = 0f;
		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = 3f;
		}
		// Chasing pauses during the 0.1 s knockback, for the whole attack cycle (Attack stays true
		// about 3 s) and while PlayerScript.ToEvent is nonzero. MoveTowards moves at most
		// enemySpeed * deltaTime per step and never passes the player.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
		{
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		if (playerPos <= rangeClose)
		{
			enemySpeed = 0f;
		}
		else
		{
			enemySpeed = 3f;
		}
		// With rangeClose 1 and rangeAttack 3: at distance 2 with ToEvent 0, OnRange becomes true;
		// at 4 it becomes false. At 2 with ToEvent nonzero it keeps its previous value, and is
		// cleared only under distance 1.
		if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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
		// Flips the x scale to face the player; when both x positions are equal, neither branch
		// runs and the old facing stays.
		if (player.position.x < base.transform.position.x)
		{
			base.transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		}
		else if (player.position.x > base.transform.position.x)
		{
			base.transform.localScale = new Vector3(-1f, 1f, 1f);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
		}
		
		Attacking();
		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}
	/// <summary>
	/// A volley fires one projectile now and a second one 0.5 s later through Invoke of
	/// SpawnProjectil. Attack blocks new volleys until CanAttack clears it.
	/// </summary>
	private void Attacking()
	{
		if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
		{
			Attack = true;
			CanMove = false;
			Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}
	private void SpawnProjectil()
	{
		Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}
	/// <summary>
	/// Movement is freed after 0.5 s and Attack clears after 3 s in total, so a two-shot volley
	/// fires at most once every 3 s.
	/// </summary>
	private IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}
	/// <summary>
	/// A run that starts with i at 0 holds i at 0 for 1 s, at 1 for 1 s, then at 2 for 2 s before
	/// resetting it. Runs started while i is nonzero end at once. EnemyDefeat reads i to decide the
	/// orb drop.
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
	/// <summary>
	/// Gatling hits are gated by EnemyKnockBack (0.3 s) and spawn particles at the bullet itself.
	/// Every other tag is gated by EnemyOnKnockBack (0.1 s) and spawns particles at PointImpact.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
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
		if(col.tag == "Player")
		{
			bool onHG = PlayerScript.OnHG != 0;
		}
	}
	/// <summary>
	/// Each DownHP variant subtracts its damage and passes the new ratio to RefreshHP. Clamping is
	/// left to EnemyHPController.
	/// </summary>
	public void DownHP()
	{
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPG()
	{
		actualHP -= 25f;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPS()
	{
		actualHP -= 22f;
		RefreshHP(actualHP / MaxHP);
	}

	/// <summary>
	/// At player level 5, PLDamage is 10.5, so this hit removes 22.5. Two hits take a 45 HP enemy
	/// to exactly 0, which CheckHP counts as a defeat.
	/// </summary>
	public void DownHPb()
	{
		actualHP -= PLDamage + 12f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP -= PLDamage + 9f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP -= PLDamage + 7f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP -= PLDamage + 5f;
		RefreshHP(actualHP / MaxHP);
	}

	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0f)
		{
			// Defeat happens 0.1 s later through Invoke; a hit the enemy survives plays the damage
			// sound instead.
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
	/// With the default 0.02 s fixed step, the allowed change is 0.02 * 100 = 2, more than the
	/// whole 0..1 range, so the bar reaches its target in one step. HP is then clamped into
	/// 0..MaxHP.
	/// </summary>
	private void EnemyHPController()
	{
		if (EnemyHPBarr.fillAmount != actualState)
		{
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}
		if (actualHP >= MaxHP)
		{
			actualHP = MaxHP;
		}
		if (actualHP < 0f)
		{
			actualHP = 0f;
		}
	}

	public void EnemyDefeat()
	{
		// Destroy takes effect after the current frame's updates, so the particles, drops and
		// rewards below still run.
		Object.Destroy(base.gameObject);
		Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		// The orb drops only while RandomizeDrop holds i at 2; the recovery item drops only when
		// DropRecovery is exactly 1.
		if (i == 2)
		{
			Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if (DropRecovery == 1f)
		{
			Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.LevelExp += 15f;
		PlayerScript.LevelPoints += 12f;
	}
	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// PLDamage is 2 * level + 0.5. At level 5 it is 10.5 and MaxHP is (10.5 + 0.5) * 3 + 12 =
		// 45; at level 10 it is 20.5 and MaxHP is 73. Any other level keeps the inspector MaxHP.
		PLDamage = PLD * 2f + 1f - 0.5f;
		if (PlayerScript.PlayerLevel == 5f)
		{
			MaxHP = (PLDamage + 0.5f) * 3f + 12f;
		}
		if (PlayerScript.PlayerLevel == 10f)
		{
			MaxHP = (PLDamage + 0.5f) * 3f + 10f;
		}
		if (PlayerScript.PlayerLevel == 15f)
		{
			MaxHP = (PLDamage + 0.5f) * 3f + 9f;
		}
		if (PlayerScript.PlayerLevel == 20f)
		{
			MaxHP = (PLDamage + 0.5f) * 3f + 7f;
		}
		if (PlayerScript.PlayerLevel == 25f)
		{
			MaxHP = (PLDamage + 0.5f) * 3f + 6f;
		}
	}

	/// <summary>
	/// Knockback has two stages: EnemyOnKnockBack blocks chasing and non-gatling hits for 0.1 s,
	/// and EnemyKnockBack blocks gatling hits for 0.3 s.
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
	/// The flash lasts 0.2 s: blue is cut to two thirds, then the sprite turns partly transparent,
	/// then it returns to plain white.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{
		spriteRenderer.color = new Color(1f, 1f, 1f / 1.5f, 1f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(base.transform.position, rangeVision);
		Gizmos.DrawWireSphere(base.transform.position, rangeClose);
		Gizmos.DrawWireSphere(base.transform.position, rangeAttack);
	}
}
