/*
 * Runs one enemy that pursues and fires at the player, loses health to tagged projectiles and
 * shows that health on a bar above itself. Start derives MaxHP from PlayerScript.PlayerLevel.
 * Every FixedUpdate then eases the bar, chases, sets OnRange, flips to face the player and calls
 * Attacking. On each hit, a DownHP variant lowers health, CheckHP plays a sound or schedules
 * EnemyDefeat, and coroutines run knockback and a flash. EnemyDefeat spawns particles and drops,
 * using the counter i that RandomizeDrop cycles, and awards experience and score.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E011V3IScript : MonoBehaviour{

	//Variables del personaje
	public float enemySpeed = 3f;
	public float rangeVision = 6f;
	public float rangeClose = 1f;
	public float rangeShoot = 1.5f;
	public float rangeAttack = 2.5f;
	public float rangePersecution = 5f;
	Transform player;
	private float inicialSpeed = 2f;
	/// <summary>
	/// Bar fill rate per second. With a 0.02 s step, 100 allows a change of 2 per step, so any 0 to
	/// 1 target is reached in one step.
	/// </summary>
	private float speed = 100f;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	public Rigidbody2D rb2D;
	public Collider2D colaider;
	
	public float actualHP;
	public float MaxHP;
	/// <summary>
	/// Cycled through 0, 1 and 2 by RandomizeDrop. An orb spawns on defeat only while it holds 2.
	/// </summary>
	int i = 0;
	
	public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static, so every instance reads and writes the same values.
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
	
	public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
	public AudioSource audioSource;
	public AudioClip soundDamage;

	Transform colPos;
	public float PLD;
	/// <summary>
	/// Per-hit base damage, set from the player level in EnemyMaxHP.
	/// </summary>
	public float PLDamage;

	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
	/// <summary>
	/// Bar target fraction written by RefreshHP and approached by EnemyHPController.
	/// </summary>
	private float actualState;

	public Transform CanvasPos;
	public GameObject CanvasE;

	//Inicio del código
	void Start(){

		PLD = PlayerScript.PlayerLevel;

		// Has to come before actualHP = MaxHP so that health starts at the level-based value.
		EnemyMaxHP();
		//Físicas entre personajes
		Physics2D.IgnoreLayerCollision(9, 10);

		//Recovery
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
		rb2D = GetComponent<Rigidbody2D>();
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;

		// Requires a Player-tagged object when Start runs, because .transform is read from the
		// result immediately.
		player = GameObject.FindGameObjectWithTag("Player").transform;

		actualState = EnemyHPBarr.fillAmount;

		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1;

		// This final write leaves the bar at actualHP / MaxHP, which equals 1 here.
		EnemyHPBarr.fillAmount = actualHP/MaxHP;
		
        RefreshHP(actualHP / MaxHP);

		
	}

	void FixedUpdate() {

		animator.SetBool("Move", true);

		EnemyMaxHPtext.text = MaxHP.ToString();

		EnemyHPController();

		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

		playerPos = Vector2.Distance(player.position, rb2D.position);

		// Speed is 0 during knockback and 3 otherwise.
		if(EnemyOnKnockBack == true){
			enemySpeed = 0;
		}
		else if(EnemyOnKnockBack == false){
			enemySpeed = 3;
		}

		// Pursuit requires the player within rangePersecution, no knockback, no attack in progress
		// and PlayerScript.ToEvent at 0. Each step moves at most enemySpeed * step, for example 3
		// * 0.02 = 0.06 units, without passing the player.
		if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0){
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}

		if(playerPos <= rangeClose){
			enemySpeed = 0;
		}
		else {
			enemySpeed = 3;
		}

		// With ToEvent at 0, OnRange is true inside rangeAttack and false outside it. Otherwise it
		// is cleared only within rangeClose, and between the two radii it keeps its previous
		// value.
		if (playerPos < rangeAttack && PlayerScript.ToEvent == 0){
			OnRange = true;
		}

		else if (playerPos > rangeAttack){
			OnRange = false;
		}

		else if (playerPos < rangeClose){
			OnRange = false;
		}

		
		// A player to the left gives scale x 1; a player to the right gives -1, with the canvas
		// scale mirrored too. At equal x nothing changes.
		if (player.position.x < this.transform.position.x){
				transform.localScale = new Vector3(1, 1, 1);
				faceLeft = true;
				CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}

		else if (player.position.x > this.transform.position.x){
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
		}
		
		Attacking();
		
		StartCoroutine(RandomizeDrop());

		Random.Range(0, RandomDrop.Length);
	}

	/// <summary>
	/// One projectile spawns immediately, and SpawnProjectil adds another after 0.5 s through a
	/// name-based Invoke. CanAttack keeps Attack true for 3 s, pausing the chase and spacing
	/// volleys at least 3 s apart.
	/// </summary>
	void Attacking(){
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
		{
			Attack = true;
			CanMove = false;
			GameObject tempObj;
			tempObj = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			Invoke("SpawnProjectil", 0.5f);
			StartCoroutine(CanAttack());
		}
	}

	void SpawnProjectil(){
		GameObject tempObj;
		tempObj = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
	}
	/// <summary>
	/// Restores CanMove after 0.5 s, then clears Attack after 2.5 s more.
	/// </summary>
	IEnumerator CanAttack(){

		yield return new WaitForSeconds(0.5f);

		CanMove = true;

		yield return new WaitForSeconds(2.5f);

		Attack = false;

		
	}
	
	/// <summary>
	/// Advances i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after 2 s more. Runs
	/// that begin while i is nonzero exit immediately.
	/// </summary>
	IEnumerator RandomizeDrop(){

		if(i == 0){
			yield return new WaitForSeconds(1);
			i = 1;
			if(i == 1){
				yield return new WaitForSeconds(1);
				i = 2;
				if(i == 2){
					yield return new WaitForSeconds(2);
					i = 0;
				}
			}
		}

		
	}
	
	
	//Funcion para captar las colisiones de las balas con el enemigo
	void OnTriggerEnter2D(Collider2D col) {
		
		// Gatling bullets are blocked while EnemyKnockBack is set, for 0.3 s after any hit, and
		// their particles appear at the bullet. The other tags are blocked only while
		// EnemyOnKnockBack is set, for 0.1 s, and use PointImpact.
		if(col.tag == "BulletGatlingun" && EnemyKnockBack == false){
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if(col.tag == "Bullet" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		// Damage depends on the tag. With PLDamage 10.5 at level 5: BulletB and BulletD deal 13.5,
		// BulletC 12.5, BulletE 16.5, Grenade always 12 and Splash always 9.
		if(col.tag == "BulletB" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if(col.tag == "BulletC" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}
		
		if(col.tag == "BulletD" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "BulletE" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "Grenade" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPG();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "Splash" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPS();
			CheckHP();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}


		//---------------PLAYER IS COLLIDER---------//
		if(col.tag == "Player"){
			if(PlayerScript.OnHG != 0){
			}
		}
	}
	
	/// <summary>
	/// These methods only subtract and refresh the bar target. The clamp is done in
	/// EnemyHPController, and death is detected in CheckHP.
	/// </summary>
	public void DownHP(){
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPG(){
		actualHP -= 12;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPS(){
		actualHP -= 9;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPb(){
		actualHP -= PLDamage + 3;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPc(){
		actualHP -= PLDamage + 2;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPd(){
		actualHP -= PLDamage + 3;
		RefreshHP(actualHP / MaxHP);
	}
	public void DownHPe(){
		actualHP -= PLDamage + 6;
		RefreshHP(actualHP / MaxHP);
	}
	
	/// <summary>
	/// Zero or less schedules EnemyDefeat by name after 0.1 s. A positive value plays the hurt
	/// clip.
	/// </summary>
	public void CheckHP(){
        enemyDefeated = false;

        if (actualHP <= 0){
            Invoke("EnemyDefeat", 0.1f);
        }
		else{
			audioSource.clip = soundDamage;
			audioSource.Play();
		}
	}

	public void RefreshHP(float healthPercentage){

		actualState = healthPercentage;
		
	}

	/// <summary>
	/// Runs every FixedUpdate. The 0..MaxHP clamp comes after the bar target has already been
	/// computed from the raw value.
	/// </summary>
	private void EnemyHPController(){

		if(EnemyHPBarr.fillAmount!=actualState){
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}
		if(actualHP >= MaxHP){
			actualHP = MaxHP;
		}
		if(actualHP < 0) {
			actualHP = 0;
		}
	}
	
	/// <summary>
	/// Destroy is deferred until after this update, so the particles, drops and rewards below still
	/// happen. The orb drop depends on i at this moment, and the book drop needs DropRecovery equal
	/// to 1.
	/// </summary>
	public void EnemyDefeat(){
		
		Destroy(gameObject);
		GameObject eneDefPart;
		GameObject orbs;
		GameObject DropBookRec;

		eneDefPart = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if(i == 2){
			orbs = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if(DropRecovery == 1){
			DropBookRec = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
		
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
	}

	/// <summary>
	/// PLDamage = 2 * level + 0.5, for example 10.5 at level 5, giving MaxHP 11 * 7 + 50 = 127. At
	/// level 25, PLDamage is 50.5 and MaxHP is 51 * 2 + 50 = 152. Other levels leave MaxHP as it
	/// was.
	/// </summary>
	private void EnemyMaxHP(){
		PLD = PlayerScript.PlayerLevel;
		PLDamage = (2 * PLD + 1) - 0.5f;

		if(PlayerScript.PlayerLevel == 5){
			MaxHP = (PLDamage + 0.5f) * 7 + 50;
		}
		if(PlayerScript.PlayerLevel == 10){
			MaxHP = (PLDamage + 0.5f) * 6 + 50;
		}
		if(PlayerScript.PlayerLevel == 15){
			MaxHP = (PLDamage + 0.5f) * 5 + 50;
		}
		if(PlayerScript.PlayerLevel == 20){
			MaxHP = (PLDamage + 0.5f) * 3 + 50;
		}
		if(PlayerScript.PlayerLevel == 25){
			MaxHP = (PLDamage + 0.5f) * 2 + 50;
		}
	}

	//Metodos del EnemyKnockBack
	IEnumerator OutOfKnockBack(){
		// EnemyOnKnockBack stops the chase and most hits, and clears after 0.1 s. EnemyKnockBack
		// stops gatling hits and clears after 0.3 s in total.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}

	//Metodos del ChangeColorEnemy
	IEnumerator ChangeColorEnemy(){
		// Flashes a yellow tint, then partial transparency, 0.1 s each, and ends opaque white.
		spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
		yield return new WaitForSeconds(0.1f);
		spriteRenderer.color = new Color(1f, 1f, 1f, 1);
	}

	private void OnDrawGizmos()
	//Dibujado de las areas del enemigo (alcance de vision y alcance de disparo)
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
	
}
