/*
 * Runs one slime enemy: each physics tick it measures its distance to the object tagged Player,
 * steps toward it inside rangePersecution, turns to face it, and once closer than rangeAttack
 * fires two projectiles, then waits three seconds before it can attack again. Trigger hits from
 * tagged weapons subtract HP, open a short knockback window that blocks repeat hits and halts the
 * chase, and flash the sprite. CheckHP then plays a damage sound or schedules EnemyDefeat. Start
 * must call EnemyMaxHP before filling actualHP, because MaxHP is scaled from the player's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ESlimeBHV3Script : MonoBehaviour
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
	/// Drop-cycle counter stepped through 0, 1, 2 and back to 0 by RandomizeDrop; EnemyDefeat
	/// spawns an orb only while it equals 2.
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
	/// These state flags belong to each slime, so a hit or attack on one slime freezes or unlocks
	/// only that slime; enemyDefeated stays static and shared.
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
		// Disables contacts between physics layers 9 and 10 for every object on those layers, not
		// just this slime.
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

		// FindGameObjectWithTag returns null when nothing carries the tag, so this line throws if
		// the scene has no Player.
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
		// Chase speed for this tick: 0 during the 0.1 s EnemyOnKnockBack window, otherwise
		// inicialSpeed + 1 = 3 units per second.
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
		// Chasing needs four conditions: the player is within rangePersecution, there is no
		// knockback, no attack cycle is running and PlayerScript.ToEvent is 0. At speed 3 with a
		// 0.02 s fixed step, the slime advances 0.06 units per tick straight at the player.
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
			// Only this branch sets OnRange true. With the default ranges, a distance of 1.2 while
			// ToEvent is not 0 skips this branch and is not above 1.5. It then lands in the last
			// branch (1.2 < 2), so OnRange becomes false.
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
			// A positive x-scale faces a player on the left and a negative one faces a player on
			// the right. On equal x neither branch runs and the last facing stays. The canvas
			// x-scale sign is set to match.
			transform.localScale = new Vector3(0.35f, 0.35f, 1f);
			// faceLeft is static, so all slimes of this class share it, and it holds the facing of
			// whichever one turned last.
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-0.35f, 0.35f, 1f);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
		}

		Attacking();

		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	/// <summary>
	/// Begins an attack cycle: one projectile at once, a second after 0.5 s, and CanAttack clears
	/// Attack after 3 s. While Attack is true the chase is skipped and this method does nothing, so
	/// a slime in range fires a pair every 3 seconds.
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
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	//Random Drop
	IEnumerator RandomizeDrop()
	{
		// A run that finds i at 0 sets it to 1 after 1 s, to 2 after 1 s more, and back to 0 after
		// 2 s more. A run that finds i nonzero ends at once.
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
			// Gatling hits are gated by the 0.3 s EnemyKnockBack window and spawn particles at the
			// bullet's own transform. The other tags use the 0.1 s EnemyOnKnockBack window and the
			// PointImpact point.
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// StartCoroutine runs OutOfKnockBack up to its first yield immediately, so the knockback
		// window is already open before this trigger call returns.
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
		// Each damage method passes the unclamped fraction to RefreshHP. EnemyHPController clamps
		// actualHP to 0..MaxHP on the next tick, and Image keeps fillAmount within 0..1, so an
		// overkill hit shows an empty bar.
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
		// At player level 5, PLDamage is 10.5 and MaxHP is 37, so one BulletB hit leaves 37 - 10.5
		// - 12 = 14.5 HP, a bar fraction of about 0.39.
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
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep. With speed 100 and a
			// 0.02 s step, the fill may move by 2 per tick, which is more than its whole 0..1
			// range, so it reaches actualState in one tick.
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
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run
		// with valid spawn transforms.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}

		// DropRecovery is never written in this class, so this spawn depends on its serialized or
		// externally set value.
		if(DropRecovery == 1)
        {
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		PlayerScript.PlayerExp = PlayerScript.PlayerExp + 28f;
		PlayerScript.Score = PlayerScript.Score + 22f;
	}

	//EXTRA
	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		PLDamage = (PLD * 2f) + 1f - 0.5f;

		// MaxHP is replaced only at exactly level 5, 10, 15, 20 or 25, by (PLDamage + 0.5) * 2 +
		// 15 = level * 4 + 17. That gives 37 at level 5 and 57 at level 10. At any other level the
		// serialized MaxHP stays.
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
		// A hit opens two windows: EnemyOnKnockBack for 0.1 s, which halts the chase and blocks
		// most damage tags, and EnemyKnockBack for 0.3 s in all, which blocks gatling hits.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}

	IEnumerator ChangeColorEnemy()
	{
		// Tints the sprite yellow (blue at 2/3) for 0.1 s, shows it at about 70% opacity for 0.1
		// s, then restores opaque white.
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}

	private void OnDrawGizmos()
	{
		// Editor-only wire circles around the slime for four of its ranges.
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
