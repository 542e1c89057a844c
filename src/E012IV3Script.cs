using UnityEngine;
using UnityEngine.UI;
using System.Collections; // Pour Couroutine

public class E012IV3Script : MonoBehaviour
{
// Moviment

	public SpriteRenderer spriteRenderer;
	public Animator	animator;
	
	// Rigidbody y collider
	public Rigidbody2D rb2D; 
	public Collider2D colaider;
	
	
	public float 	enemySpeed = 3;
	public float 	enemyStandardSpeed = 3;

	private Transform 	player;
	public float 	closeSpeed;

// Patrol

	private int 	i = 0;
	public  float 	DropRecovery;
	public  float[] RandomDrop;

// Moviment to player

	public  float 	rangeVision 		= 6;
	public  float 	rangeClose	 		= 1;
	public  float 	rangeAttack 		= 2;
	public  float 	rangePersecution 	= 6.5f;
	public  float	playerPos;
	/// <summary>
	/// faceLeft is static, so every instance of this class shares it; knockback, attack
	/// cooldown and range are kept per enemy.
	/// </summary>
	public  static bool faceLeft;
	public	bool OnRange;
	public	bool Attack;

// Vida y ataques
	public  float 		MaxHP = 40f;
	private float		inicialSpeed = 2;
	public  float 		actualHP;
	private float 		speed = 100f;

// Transforms
	public	Transform	EnDefPartic;

	public	Transform	PointImpact;
	public	Transform	SpawnOrbe;
	
	public	Transform	ProjectilSpawn;
	
	public	Transform	SpawnDropRecovery;
	
// Prefab
	public	GameObject	EnemyDefeatParticlesPrefab;
	public	GameObject	HitParticlesPrefab;
	public	GameObject	OrbePrefab;
	public	GameObject	ProjectilPrefab;
	
	public	GameObject	DropRecoveryPrefab;

// Enemigo derrotado
	
	public static	bool enemyDefeated;
// KnockBack
	public	bool EnemyOnKnockBack;
	public	bool EnemyKnockBack;

// Sonido daño
	public	AudioSource		audioSource;
	public	AudioClip		soundDamage;
	
	private Transform colPos;
	
// Level Damage
	public	float PLD;
	public	float PLDamage;
	
// Barr
	public	Image	EnemyHPBarr;
	public	Text	EnemyMaxHPtext;
	
	private float actualState;

// Canvas
	public	Transform	CanvasPos;
	public	GameObject	CanvasE;
	
// Empezar
  private void Start()
  {
		// Variables por EnemySpeed
		if (GameStatusScript.EnemySpeedPurchased == 1f)
		{
			// With the purchase, the standard speed drops by one from its Inspector value; without
			// it, it is set to 2 whatever the Inspector holds.
			enemyStandardSpeed -= 1;
		}else{ enemyStandardSpeed = 2f; }

		PLD = PlayerScript.PlayerLevel;
		
		EnemyMaxHP();
		
		// Turns off collisions between layers 9 and 10 for the whole physics world, not just for
		// this enemy.
		Physics2D.IgnoreLayerCollision(9,10);
	
		// This must follow EnemyMaxHP(), because MaxHP is only recalculated there; read earlier,
		// it would still hold the Inspector value.
		actualHP = MaxHP;
		
		// Casting
		rb2D = GetComponent<Rigidbody2D>();
		
		transform.position = new Vector2(transform.position.x, transform.position.y);
		
		enemyDefeated = false;
		
		EnemyOnKnockBack = false;
		
		Attack = false;
		
		// La variable player siempre referenciará al objeto de la escena con la etiqueta "Player"
		player = GameObject.FindGameObjectWithTag( "Player" ).transform;
		
		
		// Barr
		actualState = EnemyHPBarr.fillAmount;
		
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		// The last two assignments override this one, so the bar opens at actualHP / MaxHP, which
		// is 1 at full health.
		EnemyHPBarr.fillAmount = 1f;
		
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
	}

 private void FixedUpdate()
  {
	animator.SetBool("Move", true);
	
	
	// Barr
	EnemyMaxHPtext.text = MaxHP.ToString();
	
	EnemyHPController();
	
	// Canvas
	CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
	
	// Enemigo seguirá al player en dos dimensiones
	playerPos = Vector2.Distance(player.position, rb2D.position);
	

	// si el enemigoseragolpeado, cambiara "velocidad" por un valor constante
	if(EnemyOnKnockBack == true)
	{
		// During the 0.1 s knockback window, chasing is skipped below anyway, so closeSpeed has no
		// effect on motion.
		enemySpeed = closeSpeed;
	}else if(EnemyOnKnockBack == false)
	{
		enemySpeed = enemyStandardSpeed;
	}
	// si la distancia entre el player es menor a la visión del enemigo
	// el enemigo se seguirá al player
	if(playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
	{
		Vector2 target = new Vector2(player.position.x, player.position.y);
		
		Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
		
		rb2D.MovePosition(newPos);
		
		animator.SetBool("Move", true);
	}
	if(playerPos > rangePersecution)
	{
		
		animator.SetBool("Move", false);
	}
	
	// Cuando el player este cerca de un rango dejará de moverse y lista para atacar
	if(playerPos < rangeClose)
	{
		enemySpeed = 0;
		
		animator.SetBool("Move", false);
	}else{ enemySpeed = 3; }
	
	// En caso de que el player entra a su rango no puedo moverse y atacar
	if(playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
	{
		Attacking();
	}
	
	// Cara a izquierda si el player está a la izquierda
	if(player.position.x < transform.position.x)
	{
		// Positive X scale faces left, so the sprite art must face left by default; the canvas
		// scale is mirrored to match so the HP text is not flipped.
		transform.localScale = new Vector3(1f, 1f, 1f);
		
		faceLeft = true;
		
		CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
	}
	// Cara a derecha si el player está a la derecha
	else if(player.position.x > transform.position.x)
	{
		transform.localScale = new Vector3(-1f, 1f, 1f);
		
		faceLeft = false;
		
		CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
	}

	// Randomizar drop
	StartCoroutine(RandomizeDrop());
	
	// The result is not stored, so this call has no effect on the drop.
	Random.Range(0, RandomDrop.Length);
  }
   

void Attacking()
{
	Attack = true;
	animator.SetTrigger("E07ATrigger");
	_ = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	
	StartCoroutine(CanAttack());
}

IEnumerator CanAttack()
{
	yield return new WaitForSeconds(2);
	Attack = false;
}


void CheckMoving()
{
	if(i == 0)
	{
		
	}else if(i == 1){
		
	}
}

/// <summary>
/// i goes 0 → 1 after 1 s, → 2 after a further 1 s, then back to 0 after 2 s; EnemyDefeat drops an
/// orb only if i is 2 at that moment.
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

  // si el personaje recibio daño, cambiara su físicas 
   private void OnTriggerEnter2D(Collider2D col)
    {
		// Daño Gatlingun
		if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
		{
			colPos = col.transform;
			
			_ = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		// Daño por bala Default
		if(col.tag == "Bullet" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		// Daño por las nuevas pistolas del player
		if(col.tag == "BulletB" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletC" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletD" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		if(col.tag == "BulletE" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		// Granada
		if(col.tag == "Grenade" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		// Splash
		if(col.tag == "Splash" && EnemyOnKnockBack == false)
		{
			_ = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
	}
	
	// Vida -
	public void DownHP()
	{
		// actualHP may go below zero here; it is clamped to 0 only on the next FixedUpdate,
		// through EnemyHPController.
		actualHP -= PLDamage;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPG()
	{
		// Grenade and splash damage are flat and do not scale with player level, unlike the other
		// weapons.
		actualHP -= 20f;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPS()
	{
		actualHP -= 12f;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPb()
	{
		// Weapons B to E add 1, 2, 3 and 5 on top of the level damage; at level 1 that gives 4.5,
		// 5.5, 6.5 and 8.5.
		actualHP -= PLDamage + 1;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPc()
	{
		actualHP -= PLDamage + 2;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPd()
	{
		actualHP -= PLDamage + 3;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Vida -
	public void DownHPe()
	{
		actualHP -= PLDamage + 5;
		
		RefreshHP(actualHP / MaxHP);
	}
	
	// Si el valor de la barra de "health" sea menor a 0, destruye el enemigo
	
	public void CheckHP()
	{
		enemyDefeated = false;
		
		if(actualHP <= 0)
		{
			// The delay lets the damage frame finish first; another hit within 0.1 s while HP is
			// still ≤ 0 queues another Invoke of EnemyDefeat.
			Invoke("EnemyDefeat", 0.1f);
		}else{ 
			audioSource.clip = soundDamage;
			audioSource.Play(); 
		}
	}
	
	// barr
	
	public void RefreshHP(float healthPercentage)
    {
		actualState = healthPercentage;
    }
	
	
	// Barr HP
   private void EnemyHPController()
   {
		// Depende la de la cantidad actual de vida del enemigo, será el nivel de llenar de la barra
		if (EnemyHPBarr.fillAmount != actualState)
		{
			// With speed at 100, the step is far larger than the 0–1 range, so in practice the bar
			// jumps to its target in a single step.
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}
   
		if(actualHP >= MaxHP)
		{
			actualHP = MaxHP;
		}
		
		if(actualHP < 0)
		{
			actualHP = 0;
		}
	}
   
	public void EnemyDefeat()
	{
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
		Destroy(gameObject);
		_ = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

		if(i == 2)
		{
			_ = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		
		}
		if(DropRecovery == 1)
		{
			_ = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}

		// Both tiers are exclusive; a kill at level 25 or above gives 20 experience and 23 score,
		// and below that 16 and 19.
		if(PlayerScript.PlayerLevel >= 25)
		{
			PlayerScript.PlayerExp += 20;
			PlayerScript.Score += 23;
		}
		if(PlayerScript.PlayerLevel < 25)
		{
			PlayerScript.PlayerExp += 16;
			PlayerScript.Score += 19;
		}
	}
	
   private void EnemyMaxHP()
   {
		PLD = PlayerScript.PlayerLevel;
		// PLDamage grows 3 per player level, minus a half: level 1 gives 3.5 and level 10 gives
		// 30.5, so every hit scales with the player.
		PLDamage = PLD * 3 + 1 - 0.5f;
		
		// Every branch uses the same formula, so MaxHP equals 3 × (PLDamage + 0.5) − 1 at any
		// level; level 1 gives 11 and level 10 gives 92.
		if(PlayerScript.PlayerLevel < 5)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
		else if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
		else if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
		else if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
		else if(PlayerScript.PlayerLevel >= 25)
		{ MaxHP = (PLDamage + 0.5f) * 3 - 1; }
	}

   IEnumerator OutOfKnockBack()
   {
		// EnemyOnKnockBack halts chasing and most hits for 0.1 s, and EnemyKnockBack blocks
		// Gatlingun hits for 0.3 s in total.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
		
   }

	// Cambio de color
	IEnumerator ChangeColorEnemy()
	{
		// This is a yellow tint for 0.1 s, then white at about 70% alpha for 0.1 s, then back to
		// opaque white, for a flash of 0.2 s in total.
		Color accellColor1 = new Color(1,1,(170/255f),1);
		spriteRenderer.color = accellColor1;
		yield return new WaitForSeconds(0.1f);
		Color accellColor2 = new Color(1,1,1,(180/255f));
		spriteRenderer.color = accellColor2;
		yield return new WaitForSeconds(0.1f);
		Color accellColor3 = new Color(1,1,1,1);
		spriteRenderer.color = accellColor3;
	}

	private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
