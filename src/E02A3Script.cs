/*
 * Runs one ranged enemy on Unity's physics loop. Start sizes its health from the player's level
 * and fills its health bar. Every FixedUpdate then measures the distance to the player, chases,
 * turns to face them and fires two projectiles when close enough. Trigger hits from tagged player
 * weapons subtract health, open a short knockback window and flash the sprite, and CheckHP
 * schedules EnemyDefeat once health reaches zero. RefreshHP only stores a target fill, which
 * EnemyHPController moves the bar toward on the next step.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that chases the player, fires two projectiles per attack and drops pickups on
/// defeat. Only faceLeft and enemyDefeated are static and shared by every instance of this class;
/// each enemy keeps its own knockback and attack state.
/// </summary>
public class E02A3Script : MonoBehaviour
{
	public float MaxHP = 7f;
	public float enemyStandardSpeed = 2.5f;
	public float rangeVision = 6f;
	public float rangeClose = 1f;
	public float rangeAttack = 3f;
	public float rangePersecution = 6.5f;
	private float inicialSpeed = 2f;
	/// <summary>
	/// Rate for the health bar fill in EnemyHPController. At 100 per second, any step of 0.01 s or
	/// longer covers the whole 0–1 range in one call, so the bar jumps to its target.
	/// </summary>
	private float speed = 100f;

	private Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;

	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float actualHP, enemySpeed, closeSpeed;

	/// <summary>
	/// Drop cycle counter that RandomizeDrop steps 0 → 1 → 2 → 0. EnemyDefeat spawns the orb only
	/// if it reads 2.
	/// </summary>
	private int i;
	public float DropRecovery;
	public float[] RandomDrop;
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static, one per class; the other flags belong to each enemy.
	/// </summary>
	public static bool faceLeft, enemyDefeated;
	/// <summary>
	/// Attack stays true for the whole 3 s attack cycle and blocks both chasing and new shots.
	/// EnemyOnKnockBack lasts 0.1 s after a hit and EnemyKnockBack lasts 0.3 s.
	/// </summary>
	public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;

	public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
	public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
	public AudioSource audioSource;
	public AudioClip soundDamage;
	private Transform colPos;
	public float PLD;
	public float PLDamage;
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;

	private float actualState;
	public Transform CanvasPos;
	public GameObject CanvasE;
	void Start()
	{
		if (GameStatusScript.EnemySpeedPurchased == 1f) //mejora velocidad del enemigo.
		{
			enemyStandardSpeed -= 1f;
		}

		Physics2D.IgnoreLayerCollision(9, 10, true);
		//codigo ignora colizion entre layers 9 player 10 enemy
		PLD = PlayerScript.PlayerLevel;
		// Must come before the next line, since it overwrites MaxHP from the player's level before
		// actualHP copies it.
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
		// A Player-tagged object must exist at Start; otherwise the lookup returns null and
		// reading .transform throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		//actualizar health bar enemigo
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1f;
		// actualHP equals MaxHP here, so the bar ends full and RefreshHP stores the same 1 as its
		// target, leaving nothing to animate until the first hit.
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}

	private void FixedUpdate()
	{
		animator.SetBool("Move", true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// velocidad del enemigo
		if (EnemyOnKnockBack)
		{
			enemySpeed = closeSpeed;
		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = enemyStandardSpeed;
		}
		// Chasing happens only inside rangePersecution with no knockback, no attack cycle and no
		// event. For example, at 2.5 units per second and a 0.02 s step, the enemy moves 0.05
		// units toward the player through MovePosition.
		if (playerPos <= rangePersecution)
			if (!EnemyOnKnockBack)  //al pegarme no puedo moverme
				if (!Attack) //no puedo moverme si ataco
					if (PlayerScript.ToEvent == 0) //si pasa un evento que se quede quietoo
					{
						Vector2 target = new Vector2(player.position.x, player.position.y);
						Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
						rb2D.MovePosition(newPosition);
					}

		if (playerPos <= rangeClose)
		{
			enemySpeed = closeSpeed;
		}
		else
		{
			enemySpeed = enemyStandardSpeed;
		}
		// These branches leave OnRange unchanged in one case: at distance 2 with rangeAttack 3 and
		// rangeClose 1 during an event, none of the three tests holds. Attacking also checks
		// ToEvent, so no shot fires then.
		if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f) //ataque a distancia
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
		//cambiar dir enemigo
		if (player.position.x <= transform.position.x)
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
		Attacking();
		StartCoroutine(RandomizeDrop());
	}

	private void Attacking()
	{
		// Fires only when in range, not already in an attack cycle and with no event running.
		// Setting Attack first keeps later steps from firing again for 3 s.
		if (OnRange)
			if (!Attack)
				if (PlayerScript.ToEvent == 0f) //si pasa evento se queda quieeto.
				{
					Attack = true;
					CanMove = false;
					Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
					Invoke("SpawnProjectil", 0.5f); //lanza el primer proyectil y el segundo 0.5 segundos despues.
					StartCoroutine(CanAttack());
				}
	}

	private void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}

	private IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f); //el enemigo no podrá moverse mientras ejecuta su acción de ataque. 0.5 segundo.
		CanMove = true;
		yield return new WaitForSeconds(2.5f); //da un descanso de 2.5 segundos despues de atacar, un total de 3 segundos por ataque.
		Attack = false; //acaba de atacar y vuelve a atacar cada 3 segundos
	}

	private IEnumerator RandomizeDrop()
	{
		// Only a coroutine that starts with i at 0 waits. It holds i at 1 for about 1 s and at 2
		// for about 2 s, then returns it to 0; those started while i is above 0 end at once.
		if (i == 0) //ciclo de drop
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
		if (col.tag == "Bullet")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHP();
				CheckHP();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}
		}

		if (col.tag == "BulletGatlingun")
		{
			// Gatling hits are gated by the longer EnemyKnockBack window, so they land at most
			// once per 0.3 s. Their particles appear at the bullet rather than at PointImpact.
			if (!EnemyKnockBack)
			{
				colPos = col.transform;
				Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
				DownHP();
				CheckHP();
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
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}
		}

		if (col.tag == "Grenade")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPG();
				CheckHP();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}
		}

		if (col.tag == "Splash")
		{
			if (!EnemyOnKnockBack)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPS();
				CheckHP();
				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}
		}

		if (col.tag == "Player")
		{
			bool onHG = PlayerScript.OnHG != 0;
		}
	}

	/// <summary>
	/// Example at player level 3: PLDamage is 6.5 and MaxHP 22, so one plain hit leaves 15.5 and
	/// sets the bar target to about 0.70.
	/// </summary>
	public void DownHP()
	{
		actualHP -= PLDamage;//igual al jugador
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPG()
	{
		actualHP -= 25f;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPS()
	{
		actualHP -= 15f;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPb()
	{
		actualHP -= PLDamage + 2f;//ar
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPc()
	{
		actualHP -= PLDamage + 3f;//escopeta
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPd()
	{
		actualHP -= PLDamage + 5f;//rifle
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPe()
	{
		actualHP -= PLDamage + 6f;
		RefreshHP(actualHP / MaxHP);
	}

	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// Damage grows by 2 per level: level 3 gives (3·2+1)−0.5 = 6.5. Each MaxHP formula below
		// adds the 0.5 back before multiplying.
		PLDamage = ((PLD * 2) + 1) - 0.5f;
		if (PlayerScript.PlayerLevel < 5f) //anterior a 5
		{
			MaxHP = ((PLDamage + 0.5f) * 3) + 1;
		}

		if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
		{
			MaxHP = ((PLDamage + 0.5f) * 3) + 1;
		}
		if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
		{
			MaxHP = ((PLDamage + 0.5f) * 3) + 1;
		}
		if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
		{
			MaxHP = ((PLDamage + 0.5f) * 3) + 1;
		}
		if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25f)
		{
			MaxHP = ((PLDamage + 0.5f) * 2) + 1;
		}
		//llegando a 25 es el equilibrio
		if (PlayerScript.PlayerLevel >= 25)
		{
			MaxHP = ((PLDamage + 0.5f) * 1) + 1;
		}
	}

	public void CheckHP()
	{
		// Static, so a hit on any instance resets it for every instance of this class.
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

	public void RefreshHP(float healthPercentage) //actualizar HP a barra
	{
		actualState = healthPercentage;
	}

	private void EnemyHPController()
	{
		// Moves toward the raw ratio, which can be negative after an overkill hit;
		// Image.fillAmount clamps to 0–1 on assignment.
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
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		//spawn recovery
		if (DropRecovery == 1f)
		{
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.LevelExp += 15f;
		PlayerScript.LevelPoints += 12f;
	}

	//tiempo del KB
	private IEnumerator OutOfKnockBack()
	{
		// Both flags rise together. EnemyOnKnockBack, which stops chasing and most hits, clears
		// after 0.1 s, and EnemyKnockBack, which gates gatling hits, clears after 0.3 s in total.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}
	//cambiar color enemigo
	private IEnumerator ChangeColorEnemy()
	{
		// Flash: blue is cut to 170/255 for 0.1 s, then full colour shows at alpha 180/255 for 0.1
		// s, then plain white returns.
		Color darkColor = new Color(1f, 1f, 170f / 255f, 1f);
		spriteRenderer.color = darkColor;
		yield return new WaitForSeconds(0.1f);
		Color redColor = new Color(1f, 1f, 1f, 180f / 255f);
		spriteRenderer.color = redColor;
		yield return new WaitForSeconds(0.1f);
		Color defaultColor = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = defaultColor;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision); //detect player
		Gizmos.DrawWireSphere(transform.position, rangeClose); //detect player prox
		Gizmos.DrawWireSphere(transform.position, rangeAttack); //detectando para atacar
		Gizmos.DrawWireSphere(transform.position, rangePersecution); //rango de persecucion
	}

}
