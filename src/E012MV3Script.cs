/*
 * Runs one enemy that chases the player and shoots at it. Start sets its health and its per-hit
 * damage from the player's level and fills the health bar. FixedUpdate then chases and turns
 * toward the player, fires on a two-second cooldown and eases the bar toward the stored health
 * fraction. Trigger hits subtract HP by tag, open a short knockback window and flash the sprite.
 * CheckHP then either plays a damage sound or schedules EnemyDefeat, which spawns drops and adds
 * to PlayerScript's static experience and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012MV3Script : MonoBehaviour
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
	/// Step counter that RandomizeDrop moves through 0, 1 and 2; EnemyDefeat spawns an orb when it
	/// reads 2.
	/// </summary>
	private int i;

	public float DropRecovery;

	public float[] RandomDrop;

	public float playerPos;
	
	/// <summary>
	/// faceLeft is static and shared by every instance of this class. The range, attack and
	/// knockback flags are kept per enemy, so a hit or an attack on one enemy sets only its own.
	/// </summary>
	public static bool faceLeft;

	public bool OnRange;

	public bool Attack;

	public float MaxHP = 40f;

	private float inicialSpeed = 2f;

	/// <summary>
	/// Top rate of change per second for the bar's fill. At a fixed step of 0.02 s one step may
	/// move the fill by 2, which is more than its whole 0 to 1 range.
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
	/// After a hit, OutOfKnockBack keeps this flag set for 0.1 s and EnemyKnockBack for 0.3 s.
	/// Gatling bullets are gated by the longer flag and every other tag by this shorter one.
	/// </summary>
	public bool EnemyOnKnockBack;

	public bool EnemyKnockBack;

	public AudioSource audioSource;

	public AudioClip soundDamage;

	private Transform colPos;

	public float PLD;

	/// <summary>
	/// HP lost to a plain Bullet, equal to level * 3 + 0.5 and set in EnemyMaxHP; BulletB to
	/// BulletE add a bonus to it.
	/// </summary>
	public float PLDamage;

	public Image EnemyHPBarr;

	public Text EnemyMaxHPtext;
	
	private float actualState;

	public Transform CanvasPos;

	public GameObject CanvasE;



	private void Start()
	{
		// With the inspector default of 3, a purchase flag of 1 lowers the standard speed to 2.
		if (GameStatusScript.EnemySpeedPurchased == 1f)
		{
			enemyStandardSpeed -= 1f;
		}
		else
		{
			enemyStandardSpeed = 2f;
		}
		
		PLD = PlayerScript.PlayerLevel;

		// Must run before actualHP is set, because actualHP copies the MaxHP computed here.
		EnemyMaxHP();

		// This changes the global 2D physics settings, so layers 9 and 10 stop colliding for every
		// object, not just this enemy.
		Physics2D.IgnoreLayerCollision(9, 10);

		actualHP = MaxHP;

		rb2D = GetComponent<Rigidbody2D>();

		transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;

		EnemyOnKnockBack = false;
		Attack = false;

		// Throws if no object has the Player tag, because .transform is read straight from the
		// lookup result.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		actualState = EnemyHPBarr.fillAmount;
		
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1;

		// Of the fill writes above, this one decides the starting value; actualHP equals MaxHP
		// here, so the bar starts full.
		EnemyHPBarr.fillAmount = actualHP/MaxHP;

		RefreshHP(actualHP/MaxHP);

	}

	private void FixedUpdate()
	{
		// Move is set true first and then overridden: it ends false for this step when the player
		// is beyond rangePersecution or inside rangeClose.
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

		// Chases only within rangePersecution, outside knockback and while PlayerScript.ToEvent is
		// 0. MoveTowards caps each step at enemySpeed * deltaTime, so a speed of 2 with a 0.02 s
		// step moves at most 0.04 units.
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

		// Attack stays true for two seconds after each shot, so the enemy fires at most one
		// projectile every two seconds while the player stays within rangeAttack.
		if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
		{
			Attacking();
		} 

		// The body's x scale is +1 when the player is to the left and -1 when it is to the right,
		// and the HP canvas takes the same sign at 0.2 size. When the x values are equal, neither
		// branch runs and the last facing stays.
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
		// The flag is raised before the spawn, so the next physics step cannot fire again.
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
	/// Moves i from 0 to 1 after one second, to 2 after another second, and back to 0 two seconds
	/// later. A call that finds i non-zero ends at once.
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
	/// Each tag runs the same steps: particles, HP loss, CheckHP, knockback and flash. The HP lost
	/// is PLDamage for Bullet, plus 1, 2, 3 or 5 for BulletB to BulletE, 20 for Grenade and 12 for
	/// Splash. At level 4 PLDamage is 12.5, so one BulletE hit removes 17.5 of the 38 HP.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D col)
	{

		if (col.tag == "BulletGatlingun"  && !EnemyKnockBack)
		{
			// Gatling hits spawn particles at the bullet's position; the other tags use the fixed
			// PointImpact point.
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
	/// Defeat is delayed 0.1 s through Invoke by method name, so renaming EnemyDefeat would stop
	/// this call from finding it. A hit the enemy survives plays soundDamage instead.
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
	/// Runs every physics step. The clamp below comes after the DownHP methods have computed the
	/// fraction, so a hit that overshoots can store a negative target; Image clamps fillAmount to
	/// 0..1, so the bar shows empty.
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
	/// Destroy takes effect at the end of the frame, so the Instantiate calls below can still read
	/// this object's spawn points. The reward is 20 experience and 23 score at player level 25 or
	/// above, and 16 and 19 below it.
	/// </summary>
	public void EnemyDefeat()
	{
		 Destroy(gameObject);
		 Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		if (i == 2)
		{
			Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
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
	/// Every branch uses the same formula, so MaxHP = 9 * level + 2 at any level. For level 4,
	/// PLDamage is 12.5 and MaxHP is (12.5 + 0.5) * 3 - 1 = 38.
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
	/// Shows a lowered blue channel for 0.1 s, then reduced alpha for 0.1 s, and always ends on
	/// opaque white whatever colour the sprite had before.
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
	/// Draws the four range radii around the enemy in the Scene view.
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
