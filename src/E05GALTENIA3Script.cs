/*
 * Runs the same chase, facing, two-shot attack, knockback and defeat logic as E05CCV3Script. The
 * difference is that EnemyMaxHP derives both MaxHP and PLDamage from PlayerScript.PlayerLevel, and
 * most bullet tags subtract PLDamage plus a bonus set per tag. Start must call EnemyMaxHP before
 * actualHP is copied from MaxHP and before the bar ratio is taken, or the ratio would be 0/0. The
 * bar target, knockback flags and drop counter belong to each instance. FixedUpdate needs the
 * player reference that Start finds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Same behaviour as E05CCV3Script, except damage and maximum HP scale with the player's level
/// through PLDamage. Its state flags are per instance; only faceLeft and enemyDefeated are shared.
/// </summary>
public class E05GALTENIA3Script : MonoBehaviour
{
	/// <summary>
	/// Set in Start by tag; every FixedUpdate reads its position for distance, chasing and facing.
	/// </summary>
	Transform player;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;

	public float actualHP;
    public float MaxHP;

	public float standardSpeed = 3.5f;
	public float enemySpeed;
	public float closeSpeed;
	float inicialSpeed = 2;
	/// <summary>
	/// Bar rate: 100 × 0.02 s allows a move of 2 per step, so the 0 to 1 bar jumps straight to its
	/// target.
	/// </summary>
	float speed = 100;

	public float rangeVision = 6, rangeClose = 1, rangeShoot = 1.5f, rangeAttack = 2.5f;
	public float rangePersecution = 5f;
	/// <summary>
	/// Drop phase read by EnemyDefeat; an orb spawns only while it is 2.
	/// </summary>
	int i;
	public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;

	/// <summary>
	/// Shared by all instances; the last enemy to update decides its value.
	/// </summary>
	public static bool faceLeft;

	public bool OnRange;
	public bool Attack;
	public static bool enemyDefeated;

	public bool EnemyOnKnockBack;
	public bool EnemyKnockBack;

	public bool  CanMove;

	public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
	public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;
	Transform colPos;

	/// <summary>
	/// PLD copies the player level. PLDamage is the base hit damage derived from it in EnemyMaxHP.
	/// </summary>
	public float PLD, PLDamage;

	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	float actualState;

	public Transform CanvasPos;
	public GameObject CanvasE;

	void Start()
    {
		// A purchase lowers the default 3.5 to 2.5 before movement reads it.
		if (GameStatusScript.EnemySpeedPurchased == 1)
		{
			standardSpeed = standardSpeed - 1;
		}
		else 
		{
			standardSpeed = standardSpeed - 0;
		}

		// Global physics setting, not limited to this object's colliders.
		Physics2D.IgnoreLayerCollision(9, 10, true);
		PLD = PlayerScript.PlayerLevel;
		EnemyMaxHP();
		
		// MaxHP is only set by the call above, so this copy must follow it.
		actualHP = MaxHP;

		rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

		enemyDefeated = false;

		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
		
		player = GameObject.FindGameObjectWithTag("Player").transform;

		// These steps end with the bar at actualHP / MaxHP, which is 1 here, and actualState also
		// at 1.
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
	 	EnemyHPBarr.fillAmount = 1f;
	 	EnemyHPBarr.fillAmount = actualHP / MaxHP; 
    	RefreshHP(actualHP / MaxHP);
	}
	
	void FixedUpdate()
    {
		animator.SetBool("Move", true);
		//health
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();

		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

		playerPos = Vector2.Distance(player.position, rb2D.position);

		if (EnemyOnKnockBack == true)
		{
			enemySpeed = closeSpeed;
		}
		else if (EnemyOnKnockBack == false)
		{
		 	enemySpeed = standardSpeed;
		}

		// Knockback blocks this branch, so movement always uses standardSpeed, at most 0.07 units
		// per 0.02 s step.
		if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false 
		&& PlayerScript.ToEvent == 0)
		{
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}

		if (playerPos <= rangeClose)
		{
			enemySpeed = closeSpeed;
		}
		else
		{
			enemySpeed = standardSpeed;
		}

		// With no match, OnRange keeps its previous value, for example at exactly rangeAttack.
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

		// The health canvas is flipped with the body. Equal x leaves both unchanged.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;

			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;

			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
		}

		Attacking();

		StartCoroutine(RandomizeDrop());
		Random.Range(0, RandomDrop.Length);
	}

	private void Attacking()
	{
		// Spawns one projectile now and one after 0.5 s. Attack then blocks both chasing and new
		// volleys until CanAttack clears it 3 s later.
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) 
		{
			Attack = true;
			CanMove = false;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}

	private void SpawnProjectil()
	{
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}
	
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(0.5f);
    	CanMove = true;
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	/// <summary>
	/// Started every step, but only runs that begin while i is 0 advance it: to 1 after 1 s, to 2
	/// after 2 s, back to 0 after 4 s.
	/// </summary>
	IEnumerator RandomizeDrop()
	{
		 if(i == 0)
		{
			yield return new WaitForSeconds(1f);
		 	i = 1;
	 		if(i == 1)
			{
				yield return new WaitForSeconds(1f);
	 			i = 2;
				if(i == 2)
				{
					yield return new WaitForSeconds(2f);
	 				i = 0;
				}
			}
		 }
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		// The only tag gated by the 0.3 s EnemyKnockBack flag; its particles spawn where the
		// bullet is.
		if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{	
			colPos = col.transform;
			Instantiate (HitParticlesPrefab, colPos.position, colPos.rotation);
			
			DownHP();
			CheckHP();

			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// Remaining tags share the 0.1 s EnemyOnKnockBack gate and apply damage before CheckHP
		// reads it.
		if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHP();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPb();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPc();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPd();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPe();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPG();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Splash" && !EnemyOnKnockBack)
		{	
			Instantiate (HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			
			DownHPS();
			CheckHP();
			
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if (col.tag == "Player" && PlayerScript.OnHG != 0){
        	return;
		}
	}

	/// <summary>
	/// At level 3, PLDamage is 6.5 and MaxHP is 24, so the fourth Bullet hit brings the total to 26
	/// and ends it.
	/// </summary>
	public void DownHP()
	{
		actualHP = actualHP - PLDamage;
     	RefreshHP(actualHP / MaxHP);
	}

	public void DownHPG()
	{
		actualHP = actualHP - 25;
     	RefreshHP(actualHP / MaxHP);
	}

	public void DownHPS()
	{
		actualHP = actualHP - 15;
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPb()
	{
		// Bonuses over PLDamage: B +3, C +2, D +3, E +7. Grenade and Splash stay fixed at 25 and
		// 15.
		actualHP = actualHP - (PLDamage + 3);
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc()
	{
		actualHP = actualHP - (PLDamage + 2);
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd()
	{
		actualHP = actualHP - (PLDamage + 3);
     	RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe()
	{
		actualHP = actualHP - (PLDamage + 7);
     	RefreshHP(actualHP / MaxHP);
	}

	/// <summary>
	/// At zero or below, EnemyDefeat runs 0.1 s later through Invoke. Otherwise the damage sound
	/// plays.
	/// </summary>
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

	/// <summary>
	/// Animates the bar each step, then clamps actualHP into 0 to MaxHP after any hit has already
	/// set the ratio.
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
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the particles, orb, recovery drop and the
	/// +35 experience and +45 score below still happen.
	/// </summary>
	public void EnemyDefeat()
	 {
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
		{
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if (DropRecovery == 1)
		{
			Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
		PlayerScript.Score = PlayerScript.Score + 45;
	}

	/// <summary>
	/// PLDamage = 2 × level + 0.5. Below level 25 every branch yields 4 × level + 12, so level 3
	/// gives 24. From level 25 the factor is 1, so level 25 gives 50.5 + 0.5 + 10 = 61.
	/// </summary>
	private void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		PLDamage = ((PLD * 2) + 1) - 0.5f;

		if (PlayerScript.PlayerLevel < 5)
		{
			MaxHP = ((PLDamage + 0.5f) * 2) + 10;
		}
		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
		{
			MaxHP =  ((PLDamage + 0.5f) * 2) + 10;
		}
		if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
		{
			MaxHP =  ((PLDamage + 0.5f) * 2) + 10;
		}
		if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{
			MaxHP = ((PLDamage + 0.5f) * 2) + 10;
		}
		if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
		{
			MaxHP = ((PLDamage + 0.5f) * 2) + 10;
		}
		if (PlayerScript.PlayerLevel >= 25)
		{
			MaxHP = ((PLDamage + 0.5f) * 1) + 10;
		}
	}

	/// <summary>
	/// Both flags are set together. The first clears after 0.1 s, the second after 0.3 s.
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
	/// Tints the sprite for 0.1 s, fades it partly transparent for 0.1 s, then restores opaque
	/// white.
	/// </summary>
	private IEnumerator ChangeColorEnemy()
	{
		var color1 = new Color(1.0f, 1.0f, 0.6666667f, 1.0f);
		spriteRenderer.color = color1;
		yield return new WaitForSeconds(0.1f);
		var color2 = new Color(1.0f, 1.0f, 1.0f, 0.7058824f);
		spriteRenderer.color = color2;
		yield return new WaitForSeconds(0.1f);
		var color3 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		spriteRenderer.color = color3;
	}

	/// <summary>
	/// Draws the vision, close, attack and persecution radii in the editor.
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
