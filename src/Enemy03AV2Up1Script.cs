/*
 * An enemy whose maximum HP, and the damage it takes per hit, are both derived from
 * PlayerScript.PlayerLevel when it spawns. Each physics step it faces the player and keeps an HP
 * bar and a max-HP label above itself. It also fires a projectile, with a two-second cooldown,
 * when the player is within rangeAttack. Only BulletGatlingun hits count: each removes PLDamage
 * and starts a brief immunity and colour flash. Defeat pays experience and points and may drop an
 * orb and a recovery item.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Enemy03AV2Up1Script : MonoBehaviour
{
	// Cuerpo y componentes
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	// Target info
	private Transform player;
	// Dropeo aleatorio
	private int i = 0;
	// Droprecovery
	public float DropRecovery;
	public float[] RandomDrop;
	// Info del jugador
	public float playerPos;
	/// <summary>
	/// This field is static, so it is shared by every instance and holds whatever the most recently
	/// updated enemy wrote.
	/// </summary>
	public static bool faceLeft;
	// Rango
	public float rangeVision = 6f;
	public float rangeClose = 1f;
	public float rangeAttack = 2f;
	public bool OnRange;
	public bool Attack;
	public float MaxHP = 25f;
	public float actualHP;
	// Particula de muerte y generador de particula
	public Transform EnDefPartic;
	public Transform PointImpact;
	public Transform SpawnOrbe;
	public Transform ProjectilSpawn;
	public Transform SpawnDropRecovery;
	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	// Prefab de orbe de nivel
	public GameObject OrbePrefab;
	// Generador de balas enemigas
	public GameObject ProjectilPrefab;
	// Prefab de curacion
	public GameObject DropRecoveryPrefab;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	// Sonido de daño
	public AudioSource audioSource;
	public AudioClip soundDamage;
	// Collider Pos
	private Transform colPos;
	// EnemyLevelDamage
	public float PLD;
	public float PLDamage;
	// Barra de vida del enemigo
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	private float actualState;
	private float inicialSpeed = 2f;
	private float speed = 100f;
	// Posicion de la canvas
	public Transform CanvasPos;
	public GameObject CanvasE;

	void Start()
	{
		Physics2D.IgnoreLayerCollision(9, 10);
		PLD = PlayerScript.PlayerLevel;
		// Must run before actualHP is set, because it fills MaxHP and PLDamage from the current
		// level.
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = gameObject.GetComponent<Rigidbody2D>();
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1f;
		// actualHP equals MaxHP here, so the bar starts full at 1 and RefreshHP sets the same
		// target.
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
		EnemyMaxHP();
	}

	void FixedUpdate()
	{
		animator.SetBool("Move", true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
		playerPos = Vector2.Distance(player.position, rb2D.position);
		if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0f)
		{
			Attacking();
		}
		// When both x positions are equal, neither branch runs and the previous facing is kept.
		// The canvas x scale is flipped together with the body.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		}
		else
		{
			if (player.position.x > transform.position.x)
			{
				transform.localScale = new Vector3(-1f, 1f, 1f);
				faceLeft = false;
				CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
			}
		}
		StartCoroutine(RandomizeDrop());
		UnityEngine.Random.Range(0, RandomDrop.Length);
	}

	private void Attacking()
	{
		Attack = true;
		animator.SetTrigger("E07ATrigger");
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		StartCoroutine(CanAttack());
	}

	private IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(2f);
		Attack = false;
	}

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
		// Hit particles spawn at the bullet's own position, not at PointImpact.
		if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
		{
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}

	public void DownHP()
	{
		// PLDamage is fixed at spawn, so levels gained later do not change the damage this enemy
		// takes.
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}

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

	private void EnemyHPController()
	{
		if (EnemyHPBarr.fillAmount != actualState)
		{
			// The step is speed times deltaTime. With Unity's default 0.02 s fixed step that is 2,
			// more than the bar's whole 0 to 1 range, so the bar reaches its target in one step.
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}
		// This clamp is for display only. CheckHP has already tested the unclamped value for
		// defeat.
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
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		// i is 2 only during the last two seconds of the four-second RandomizeDrop cycle.
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		// Nothing in this class sets DropRecovery. It must be exactly 1 for the recovery item to
		// drop.
		if (DropRecovery == 1f)
		{
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		// The two level checks exclude each other: level 25 or more gives 19 exp and 20 points,
		// lower levels give 18 and 19.
		if (PlayerScript.PlayerLevel >= 25f)
		{
			PlayerScript.LevelExp += 19f;
			PlayerScript.LevelPoints += 20f;
		}
		if (PlayerScript.PlayerLevel < 25f)
		{
			PlayerScript.LevelExp += 18f;
			PlayerScript.LevelPoints += 19f;
		}
	}

	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// PLDamage is 2 times level plus 0.5, and MaxHP is (PLDamage + 0.5) times a factor, minus
		// 1. The factor falls from 15 to 2 as the level bands rise. Level 3: PLDamage 6.5 and
		// MaxHP 104, so sixteen hits. Level 5: 10.5 and 98, so ten hits. Level 25: 50.5 and 101,
		// so two hits.
		PLDamage = (PLD * 2f) + 1f - 0.5f;
		if (PlayerScript.PlayerLevel < 5f)
		{
			MaxHP = ((PLDamage + 0.5f) * 15f) - 1f;
		}
		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
		{
			MaxHP = ((PLDamage + 0.5f) * 9f) - 1f;
		}
		if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
		{
			MaxHP = ((PLDamage + 0.5f) * 7f) - 1f;
		}
		if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
		{
			MaxHP = ((PLDamage + 0.5f) * 6f) - 1f;
		}
		if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
		{
			MaxHP = ((PLDamage + 0.5f) * 5f) - 1f;
		}
		if (PlayerScript.PlayerLevel >= 25f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2f) - 1f;
		}
	}

	private IEnumerator OutOfKnockBack()
	{
		// Hits are blocked for 0.1 s, while EnemyKnockBack stays true for 0.3 s in total.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}

	private IEnumerator ChangeColorEnemy()
	{
		// Blue drops to two thirds for 0.1 s, then opacity is about 70% for 0.1 s, then the normal
		// colour returns.
		Color enemyColor = new Color(1f, 1f, 0.6666667f, 1f);
		spriteRenderer.color = enemyColor;
		yield return new WaitForSeconds(0.1f);
		enemyColor = new Color(1f, 1f, 1f, 0.7058824f);
		spriteRenderer.color = enemyColor;
		yield return new WaitForSeconds(0.1f);
		enemyColor = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = enemyColor;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
	}
}
