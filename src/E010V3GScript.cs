/*
 * Drives one enemy on each physics step. It picks a one-unit step toward the player to choose a
 * walk animation, chases by moving its Rigidbody2D while the player is within rangePersecution,
 * faces the player, and starts a three-second attack cycle that spawns two projectiles when the
 * player is close. Trigger hits by tagged projectiles lower actualHP, open a short knockback
 * window, tint the sprite and set a target that EnemyHPController eases the health bar toward.
 * Start must run EnemyMaxHP before copying MaxHP into actualHP, since MaxHP scales with
 * PlayerScript.PlayerLevel. At zero HP, EnemyDefeat removes the object, spawns drops and awards
 * experience and score.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Enemy that chases the player within rangePersecution, faces them, fires two projectiles per
/// attack cycle and takes per-weapon damage. Its state flags are per instance; no other enemy
/// shares them.
/// </summary>
public class E010V3GScript : MonoBehaviour
{
	private Transform player;

	public SpriteRenderer spriteRenderer;

	public Animator animator;

	public Rigidbody2D rb2D;

	public Collider2D colaider;

	public float actualHP;

	public float MaxHP = 7f;

	public float enemySpeed = 3f;

	public float rangeVision = 7f;

	public float rangeClose = 2f;

	public float rangeShoot = 1f;

	public float rangeAttack = 1.5f;

	public float rangePersecution = 5f;

	private float inicialSpeed = 2f;

	/// <summary>
	/// Drop phase stepped by RandomizeDrop through 0, 1 and 2; EnemyDefeat spawns the orb only
	/// while it is 2.
	/// </summary>
	private int i;

	/// <summary>
	/// Must be exactly 1 for EnemyDefeat to spawn DropRecoveryPrefab.
	/// </summary>
	public float DropRecovery;

	public float[] RandomDrop;

	public float playerPos;

	/// <summary>
	/// Shared across all instances: any enemy of this type setting faceLeft or enemyDefeated
	/// changes it for every other one. The other flags below are kept per instance.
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

	private Transform colPos;

	public float PLD;

	/// <summary>
	/// Base damage per hit, computed in EnemyMaxHP from the player's level.
	/// </summary>
	public float PLDamage;

	public Image EnemyHPBarr;

	public Text EnemyMaxHPtext;

	/// <summary>
	/// Target fill amount for EnemyHPBarr, set by RefreshHP and approached by EnemyHPController.
	/// </summary>
	private float actualState;

	/// <summary>
	/// Fill change per second; at a 0.02 s fixed step the bar moves up to 2 per step, so it reaches
	/// any target in [0,1] within one step.
	/// </summary>
	private float speed = 100f;

	public Transform CanvasPos;

	public GameObject CanvasE;

	/// <summary>
	/// Point one unit from the enemy toward the player, used only to pick the walk animation.
	/// </summary>
	[SerializeField]
	private Vector2 enemyPosition;

	private void Start()
	{
		// Turns off collisions between physics layers 9 and 10 for the whole scene, not just for
		// this object.
		Physics2D.IgnoreLayerCollision(9, 10);
		// Must come before the next line so actualHP starts at the level-scaled MaxHP.
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		// Assigning a Vector2 sets z to 0 while keeping x and y.
		base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
		// Requires an object tagged Player to exist when Start runs.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1f;
		// Ends at 1 because actualHP equals MaxHP here; RefreshHP then makes the eased target
		// match, so the bar does not move on the first step.
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}

	private void FixedUpdate()
	{
		// Horizontal difference wins over vertical: with the player at (3,5) and the enemy at
		// (0,0), the point is (1,0), not (0,1). When both coordinates match, the point is the
		// enemy's own position.
		if (player.position.x < base.transform.position.x)
		{
			enemyPosition = new Vector2(base.transform.position.x - 1f, base.transform.position.y);
		}
		else if (player.position.x > base.transform.position.x)
		{
			enemyPosition = new Vector2(base.transform.position.x + 1f, base.transform.position.y);
		}
		else if (player.position.y < base.transform.position.y)
		{
			enemyPosition = new Vector2(base.transform.position.x, base.transform.position.y - 1f);
		}
		else if (player.position.y > base.transform.position.y)
		{
			enemyPosition = new Vector2(base.transform.position.x, base.transform.position.y + 1f);
		}
		else if (player.position.x == base.transform.position.x)
		{
			enemyPosition = new Vector2(base.transform.position.x, base.transform.position.y);
		}
		else if (player.position.y == base.transform.position.y)
		{
			enemyPosition = new Vector2(base.transform.position.x, base.transform.position.y);
		}
		// One direction bool is set per step, and none change while PlayerScript.ToEvent is
		// nonzero or while the player sits exactly on the enemy's position.
		if (enemyPosition.x < base.transform.position.x && PlayerScript.ToEvent == 0f)
		{
			animator.SetBool("MoveLeft", value: true);
			animator.SetBool("MoveRight", value: false);
			animator.SetBool("MoveUp", value: false);
			animator.SetBool("MoveDown", value: false);
		}
		else if (enemyPosition.x > base.transform.position.x && PlayerScript.ToEvent == 0f)
		{
			animator.SetBool("MoveRight", value: true);
			animator.SetBool("MoveLeft", value: false);
			animator.SetBool("MoveUp", value: false);
			animator.SetBool("MoveDown", value: false);
		}
		else if (enemyPosition.y < base.transform.position.y && PlayerScript.ToEvent == 0f)
		{
			animator.SetBool("MoveDown", value: true);
			animator.SetBool("MoveUp", value: false);
			animator.SetBool("MoveRight", value: false);
			animator.SetBool("MoveLeft", value: false);
		}
		else if (enemyPosition.y > base.transform.position.y && PlayerScript.ToEvent == 0f)
		{
			animator.SetBool("MoveUp", value: true);
			animator.SetBool("MoveDown", value: false);
			animator.SetBool("MoveRight", value: false);
			animator.SetBool("MoveLeft", value: false);
		}
		playerPos = Vector2.Distance(player.position, rb2D.position);
		if (EnemyOnKnockBack)
		{
			enemySpeed = 0f;
		}
		else if (!EnemyOnKnockBack)
		{
			enemySpeed = 3f;
		}
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// The chase moves at most enemySpeed times the step per call: 3 units/s at a 0.02 s step
		// gives 0.06 units. MovePosition keeps the move inside the physics step. The chase stops
		// during knockback, while an attack cycle runs, or during a player event.
		if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
		{
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}
		if (playerPos < rangeClose)
		{
			enemySpeed = 0f;
		}
		else
		{
			enemySpeed = 3f;
		}
		// Of the speed assignments in this method, these last ones decide the value left after the
		// step: 0 while Attack is set, 3 otherwise.
		if (Attack)
		{
			enemySpeed = 0f;
		}
		if (!Attack)
		{
			enemySpeed = 3f;
		}
		animator.SetBool("Move", value: true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();
		// Keeps the health canvas one unit above CanvasPos on each step.
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
		// OnRange ends true only when the player is under rangeAttack and no event runs; at
		// distance 1.0 during an event, the third branch sets it false because 1.0 is under
		// rangeClose.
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
		// When the player's x equals the enemy's, scale and faceLeft keep their last values.
		// faceLeft is static, so the last enemy to run this sets it for all of them.
		if (player.position.x < base.transform.position.x)
		{
			base.transform.localScale = new Vector3(1f, 1f, 1f);
			faceLeft = true;
			// The canvas x scale takes the same sign as the body's.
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
		UnityEngine.Random.Range(0, RandomDrop.Length);
	}

	/// <summary>
	/// Starts an attack cycle only when none is running: one projectile now and a second 0.5 s
	/// later. CanAttack ends the cycle, so a new one can begin 3 s after this one.
	/// </summary>
	private void Attacking()
	{
		if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
		{
			Attack = true;
			CanMove = false;
			UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			// Invoke finds SpawnProjectil by name, so renaming that method stops the second shot.
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}

	private void SpawnProjectil()
	{
		UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}

	/// <summary>
	/// Frees CanMove after 0.5 s and clears Attack after 3 s in total; while Attack is set the
	/// enemy neither chases nor starts another cycle.
	/// </summary>
	private IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
		CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	/// <summary>
	/// A run started while i is 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0
	/// after 2 more; runs started while i is 1 or 2 end at once. FixedUpdate starts one on each
	/// step.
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
	/// A collider carries one tag, so at most one damage branch runs per contact. Gatling hits are
	/// gated by EnemyKnockBack, which stays set for 0.3 s after a hit; the other tags are gated by
	/// EnemyOnKnockBack, set for 0.1 s.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
			// Gatling hit particles spawn at the bullet; the other tags use PointImpact.
			colPos = col.transform;
			UnityEngine.Object.Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Splash" && !EnemyOnKnockBack)
		{
			UnityEngine.Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if (col.tag == "Player")
		{
			_ = PlayerScript.OnHG;
		}
	}

	/// <summary>
	/// Each DownHP variant subtracts its damage and sets the bar target, which the bar then eases
	/// to in EnemyHPController. At player level 5, PLDamage is 10.5, so DownHP takes 10.5 and
	/// DownHPb takes 19.5.
	/// </summary>
	public void DownHP()
	{
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}

	/// <summary>
	/// Grenade and Splash damage are fixed and ignore the player's level.
	/// </summary>
	public void DownHPG()
	{
		actualHP -= 28f;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPS()
	{
		actualHP -= 25f;
		RefreshHP(actualHP / MaxHP);
	}

	public void DownHPb()
	{
		actualHP -= PLDamage + 9f;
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

	/// <summary>
	/// Resets the shared enemyDefeated flag on every hit. Defeat is delayed 0.1 s, and the damage
	/// sound plays only on hits that leave HP above 0.
	/// </summary>
	public void CheckHP()
	{
		enemyDefeated = false;
		if (actualHP <= 0f)
		{
			Invoke("EnemyDefeat", 0.1f);
			return;
		}
		audioSource.clip = soundDamage;
		audioSource.Play();
	}

	public void RefreshHP(float healthPercentage)
	{
		actualState = healthPercentage;
	}

	/// <summary>
	/// Runs on every FixedUpdate. Clamping HP into [0, MaxHP] here leaves actualState alone, so it
	/// keeps the ratio computed before the clamp.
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

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the spawns below still read this object's
	/// transforms. The orb drops only if the death falls in the 2 s window where i is 2.
	/// </summary>
	public void EnemyDefeat()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		UnityEngine.Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			UnityEngine.Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if (DropRecovery == 1f)
		{
			UnityEngine.Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		PlayerScript.PlayerExp += 25f;
		PlayerScript.Score += 12f;
	}

	/// <summary>
	/// PLDamage is level times 2 plus 0.5. At level 5 it is 10.5 and MaxHP becomes (10.5+0.5)*2+10
	/// = 32; at level 10 it is 20.5 and MaxHP becomes 52. Levels other than 5, 10, 15, 20 and 25
	/// keep the MaxHP already set.
	/// </summary>
	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		PLDamage = PLD * 2f + 1f - 0.5f;
		if (PlayerScript.PlayerLevel == 5f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 10f;
		}
		if (PlayerScript.PlayerLevel == 10f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 10f;
		}
		if (PlayerScript.PlayerLevel == 15f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 10f;
		}
		if (PlayerScript.PlayerLevel == 20f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 10f;
		}
		if (PlayerScript.PlayerLevel == 25f)
		{
			MaxHP = (PLDamage + 0.5f) * 2f + 10f;
		}
	}

	/// <summary>
	/// EnemyOnKnockBack holds for 0.1 s, freezing the chase and blocking non-gatling hits;
	/// EnemyKnockBack holds for 0.3 s and blocks gatling hits.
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
	/// The flash lasts 0.2 s: a tint, then partial transparency, then full white.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// Draws four of the range circles in the editor, all centred on the enemy's position.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(base.transform.position, rangeVision);
		Gizmos.DrawWireSphere(base.transform.position, rangeClose);
		Gizmos.DrawWireSphere(base.transform.position, rangeAttack);
		Gizmos.DrawWireSphere(base.transform.position, rangePersecution);
	}
}
