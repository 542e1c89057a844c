/*
 * Controls a single slime enemy. Every FixedUpdate it takes the distance to the Player-tagged
 * object, moves toward it when within rangePersecution, flips to face it, and, closer than
 * rangeAttack, shoots two projectiles followed by a three-second lockout. Weapon triggers lower
 * actualHP by a per-tag amount, start a knockback window that pauses chasing and filters repeat
 * hits, and flash the sprite. CheckHP either plays soundDamage or queues EnemyDefeat, which spawns
 * drops and pays out experience and score. Start calls EnemyMaxHP before setting actualHP because
 * MaxHP is derived from the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ESlimeBIV3Script : MonoBehaviour
{
	//Enemy
	public float MaxHP = 7f;
	public float enemySpeed = 3f;

	//Distancies
	public float rangeVision = 7f;
	public float rangeClose = 2f;
	public float rangeShoot = 1f;
	public float rangeAttack = 1.5f;
	public float rangePersecution = 5f;

	private Transform player;

	//Referencias
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	float inicialSpeed = 2f;
	public float actualHP;
	/// <summary>
	/// Counter that RandomizeDrop walks from 0 to 1 to 2 and back; an orb drops on defeat only when
	/// it reads 2.
	/// </summary>
	int i;

	//Recovery
	public float DropRecovery;
	public float[] RandomDrop;

	//DATAS
	public float playerPos;
	[SerializeField]
	private Vector2 enemyPosition;

	//GENERALES
	float speed = 100f;

	//STATES
	public static bool faceLeft;
	/// <summary>
	/// These attack and knockback flags are per instance; faceLeft and enemyDefeated are static and
	/// therefore shared by every slime of this class.
	/// </summary>
	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;
	public bool CanMove;

	//TRANSFORM
	public Transform EnDefPartic;
	public Transform PointImpact;
	public Transform SpawnOrbe;
	public Transform ProjectilSpawn;
	public Transform SpawnDropRecovery;

	//PREFAB
	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject OrbePrefab;
	public GameObject ProjectilPrefab;
	public GameObject DropRecoveryPrefab;

	//SOUNDS
	public AudioSource audioSource;
	public AudioClip soundDamage;

	private Transform colPos;

	//Equipo
	public float PLD;
	public float PLDamage;

	//HPBAR
	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	float actualState;

	//CANVAS
	public Transform CanvasPos;
	public GameObject CanvasE;

	private void Start()
	{
		// Turns off collisions between layers 9 and 10 for the whole physics world.
		Physics2D.IgnoreLayerCollision(9, 10, true);

		EnemyMaxHP();

		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;

		// Throws when no object is tagged Player, since FindGameObjectWithTag then returns null.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		//Barra de HP Estados
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1f;
		EnemyHPBarr.fillAmount = (actualHP / MaxHP);

		RefreshHP(actualHP / MaxHP);
	}

	void FixedUpdate()
	{
		if (player.position.x < transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
		}
		else if (player.position.x > transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
		}
		else if (player.position.y < transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
		}
		else if (player.position.y > transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
		}
		else if (player.position.x == transform.position.x)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y);
		}
		else if (player.position.y == transform.position.y)
		{
			enemyPosition = new Vector2(transform.position.x, transform.position.y);
		}

		//Knockback
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// During the 0.1 s EnemyOnKnockBack window the speed is 0; otherwise it is inicialSpeed +
		// 1, which is 3.
		if (EnemyOnKnockBack)
		{
			enemySpeed = 0f;
		}
		else if(!EnemyOnKnockBack)
        {
			enemySpeed = inicialSpeed + 1f;
        }

		//Persecucion
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Movement happens only inside rangePersecution, outside knockback, outside an attack
		// cycle and while PlayerScript.ToEvent is 0. For example, speed 3 times a 0.02 s fixed
		// step moves the slime 0.06 units toward the player per tick.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
		{
			Vector2 enemyposition = new Vector2(player.position.x, player.position.y);
			Vector2 enemymov = Vector2.MoveTowards(rb2D.position, enemyposition, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(enemymov);
		}
		
		if (playerPos < rangeClose)
		{
			enemySpeed = 0f;
		}
		else
		{
			enemySpeed = 3f;
		}
		if (Attack)
        {
			enemySpeed = 0f;
		}
		if(!Attack)
        {
			enemySpeed = 3f;
		}

		//Animaciones
		animator.SetBool("Move", true);

		//HPBAR
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

		//Ataque
		if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
			// OnRange turns true here and nowhere else: distance below rangeAttack with ToEvent 0.
			// Exactly 1.5 skips this branch and the next, and the third sets it false.
			OnRange = true;
		}
        else if (playerPos > rangeAttack)
        {
			OnRange = false;
		}
        else if(playerPos < rangeClose)
        {
			OnRange = false;
        }

		//Flip X
		if (player.position.x < transform.position.x)
		{
			// The player to the left gives positive x-scale and faceLeft true; to the right,
			// negative scale. Equal x leaves the previous facing. The canvas mirrors the same
			// sign.
			transform.localScale = new Vector3(0.35f, 0.35f, 1f);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-0.35f, 0.35f, 1f);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
		}

		// Must follow the OnRange block, because Attacking reads the value it just set.
		Attacking();

		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	/// <summary>
	/// Fires immediately, schedules a second shot 0.5 s later through Invoke, and starts CanAttack,
	/// which releases Attack after 3 s. Until then both chasing and new attacks are blocked.
	/// </summary>
	private void Attacking()
	{
		if (OnRange && !Attack && PlayerScript.ToEvent == 0)
		{
			Attack = true;
			CanMove = false;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}

	//Crear proyectil
	void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}

	//Ataque
	IEnumerator CanAttack()
	{
		// CanMove comes back after 0.5 s; Attack stays set for 3 s in total.
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	//Random Drop
	IEnumerator RandomizeDrop()
	{
		// Does something only when i is 0: it then waits 1 s, sets 1, waits 1 s, sets 2, waits 2 s
		// and resets to 0.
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

	//Player Interaccion
	private void OnTriggerEnter2D(Collider2D col)
	{
		//Hit de Bola de Energia(Pistola)

		if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
			// This tag checks the 0.3 s EnemyKnockBack flag and places particles at the bullet
			// itself. The remaining tags check the 0.1 s flag and use PointImpact.
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// The knockback coroutine sets its flags synchronously before yielding, so the window is
		// active as soon as this branch finishes.
		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Splash" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}
	//Damages
	public void DownHP()
	{
		// The fraction handed to RefreshHP can be negative after a big hit. actualHP is clamped
		// later in EnemyHPController, and the Image fill itself cannot drop below 0.
		actualHP = actualHP - PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
	//Granade
	public void DownHPG()
	{
		actualHP = actualHP - 25f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPS()
	{
		actualHP = actualHP - 20f;
		RefreshHP(actualHP / MaxHP);
	}

	//Bullets
	public void DownHPb()
	{
		// Example at level 10: PLDamage 20.5 and MaxHP 57, so one BulletB hit takes 32.5 and
		// leaves 24.5 HP, about 0.43 of the bar.
		actualHP = actualHP - PLDamage - 12f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - PLDamage - 10f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - PLDamage - 9f;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP = actualHP - PLDamage - 12f;
		RefreshHP(actualHP / MaxHP);
	}

	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0)
		{
			// Waits 0.1 s before EnemyDefeat runs; surviving hits play soundDamage instead.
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
		if (EnemyHPBarr.fillAmount != actualState)
		{
			// In FixedUpdate, Time.deltaTime is the fixed step, so speed 100 allows a change of 2
			// per tick at 0.02 s. That is more than the full bar, so the fill lands on actualState
			// immediately.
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

	//Maldicion del alma
	public void EnemyDefeat()
	{
		// The object is removed only at frame end, so the code after Destroy still instantiates
		// and rewards normally.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}

		// Nothing in this class assigns DropRecovery, so the recovery spawn depends on the value
		// set in the inspector or from outside.
		if(DropRecovery == 1)
        {
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		// Adds 28 to PlayerScript.PlayerExp and 22 to PlayerScript.Score for each defeat.
		PlayerScript.PlayerExp = PlayerScript.PlayerExp + 28f;
		PlayerScript.Score = PlayerScript.Score + 22f;
	}

	//EXTRA
	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// PLDamage is twice the player level plus 0.5; level 10 gives 20.5.
		PLDamage = (PLD * 2f) + 1f - 0.5f;

		// The float compares match only exact levels 5, 10, 15, 20 and 25. There MaxHP becomes 4 *
		// level + 17, for example 77 at level 15; at other levels the serialized MaxHP is kept.
		if (PlayerScript.PlayerLevel == 5f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 15f;
		}

		if (PlayerScript.PlayerLevel == 10f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 15f;
		}

		if (PlayerScript.PlayerLevel == 15f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 15f;
		}

		if (PlayerScript.PlayerLevel == 20f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 15f;
		}

		if (PlayerScript.PlayerLevel == 25f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 15f;
		}
	}

	//Corrutina para volvera a moverse
	IEnumerator OutOfKnockBack()
	{
		// Sets both flags at once: EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after
		// 0.3 s, giving gatling hits a longer immunity.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}

	IEnumerator ChangeColorEnemy()
	{
		// Yellow tint for 0.1 s, then about 70% alpha for 0.1 s, then fully opaque white.
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}

	private void OnDrawGizmos()
	{
		// Draws four range circles in the editor around the slime's position.
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
