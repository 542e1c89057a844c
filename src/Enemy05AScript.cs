/*
 * Runs an enemy that chases the player within rangePersecution, stops its walk animation inside
 * rangeClose, and fires a projectile within rangeAttack at most once per 3.5 seconds. FixedUpdate
 * first picks the speed from the knockback state, then moves, sets the animation, fires and
 * mirrors the sprite toward the player, all in that order. Bullet triggers remove HP according to
 * tag and player level. A hit either plays a damage sound or schedules defeat, and then freezes
 * movement for 1 second of knockback. On defeat the enemy spawns particles, spawns an orb when the
 * timed counter i is 2, and grants 15 experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy05AScript : MonoBehaviour
{

	// SPRITERENDERER //
	public	SpriteRenderer spriteRenderer;

	//ANIMATOR //
	public	Animator animator;

	// RIGIDBODY 2D //
	public	Rigidbody2D rb2D;

	// COLAIDER 2D //
	public	BoxCollider2D colaider;

	// POSIÇÃO //
	private Transform player;
	/// <summary>
	/// Drop counter cycled by RandomizeDrop. An orb is spawned only if it is 2 when EnemyDefeat
	/// runs.
	/// </summary>
	private int i;
	public 	float playerPos;

	// BOOLEAN //
	public 	static	bool faceLeft;
	public	bool OnRange;
	/// <summary>
	/// Per instance, so each Enemy05AScript in the scene has its own shot cooldown.
	/// </summary>
	public	bool Attack;
	
	// ENEMY HEALTH //
	public	float MaxHP=10f;
	public 	float actualHP;
	public	GameObject EnemyDefeatParticlesPrefab;
	public	Transform EnDefPartic;
	public	Transform PointImpact;
	
	//HIT PARTICLES//
	public GameObject HitParticlesPrefab;

	//BOOLEANS//
	public 	static bool enemyDefeated;
	public	bool EnemyOnKnockBack;

	// ORBE //
	public	GameObject OrbePrefab;
	public	Transform SpawnOrbe;

	// PROJETIL
	public 	GameObject ProjectilPrefab;
	public 	Transform SpawnProjectil;

	//SOM//
	public AudioSource audioSource;
	public AudioClip soundDamage;

	// Inimigo parado //
	public float enemySpeed = 1f;
	
	// Range
	public float rangeVision = 7f;
	public float rangeClose = 1f;
	public float rangeAttack = 2f;
	/// <summary>
	/// The enemy chases at distances up to and including this value, so a player exactly 6 away is
	/// still followed.
	/// </summary>
	public float rangePersecution = 6f;



	private void Start() {
		// This setting is global: layers 9 and 10 stop colliding for every object, not just this
		// one.
		Physics2D.IgnoreLayerCollision(9,10,true);
		actualHP = MaxHP;


		rb2D = GetComponent<Rigidbody2D>();
		// Passing through Vector2 resets z to 0.
		transform.position = new Vector2(
			transform.position.x,
			transform.position.y
		);

		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
		// An object tagged Player must exist at Start; otherwise the lookup yields null and
		// .transform throws.
		player= GameObject.FindGameObjectWithTag("Player").transform;


	}

	private void FixedUpdate() {

		playerPos = Vector2.Distance(player.position, rb2D.position);

		// Knockback sets the speed to 0. The chase below is also skipped during knockback, so a
		// hit enemy stands still for 1 second.
		if(EnemyOnKnockBack){
			enemySpeed = 0f;
			} 
		else if(EnemyOnKnockBack == false){
		enemySpeed = 1f;
			}

		// Example: at a distance of 4 with no knockback and PlayerScript.ToEvent 0, the enemy
		// steps toward the player and Move is set true.
		if(playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0){
			Vector2 position = new Vector2(player.position.x, player.position.y);
			// MoveTowards never passes the target. Inside FixedUpdate, Time.deltaTime gives the
			// fixed step, so at speed 1 the enemy covers about 1 unit per second.
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, position, enemySpeed *Time.deltaTime);
			rb2D.MovePosition(newPos);
			animator.SetBool("Move", true);
		}

		if(playerPos > rangePersecution){
			animator.SetBool("Move", false);
			
		}
			
		// This check runs after the move, so its false overrides the Move true set above in the
		// same step. Inside 1 unit the enemy still moves this step but shows no walk animation.
		if(playerPos < rangeClose){
			enemySpeed = 0f;
			animator.SetBool("Move", false);
			} else{
			enemySpeed = 1f;
			} 
		// Uses strict less-than, so with rangeAttack 2 the enemy fires only when closer than 2.
		if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0){
			Attacking();

		}

		// The sprite is mirrored by scale: x = 1 faces left and x = −1 faces right. When both x
		// values are equal, the scale and the shared static faceLeft keep their previous values.
		if(player.position.x < transform.position.x){
			transform.localScale = new Vector3(1f,1f,1f);
			faceLeft = true;} 
		else if(player.position.x > transform.position.x) {
			transform.localScale = new Vector3(-1f,1f,1f);
			faceLeft = false;
		}

		// Runs are started every physics step. Only a run that starts while i is 0 advances the
		// cycle; the others end immediately.
		StartCoroutine(RandomizeDrop());


	}

	private void Attacking(){
		Attack = true;
		Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
		StartCoroutine(CanAttack());

	}
	
	private IEnumerator CanAttack(){
		// The cooldown is 3.5 s here, so a player who stays in range is shot about every 3.5
		// seconds.
		yield return new WaitForSeconds(3.5f);
		Attack= false;
	}

	private IEnumerator RandomizeDrop()
	{
		// The value of i is read once on entry. After that the cycle proceeds as 0 for 1 s, 1 for
		// 1 s and 2 for 2 s. The orb outcome depends on the timing of death within that cycle, not
		// on randomness.
		if(i==0)
		{yield return new WaitForSeconds(1f);
		i=1;

		if(i==1){
			yield return new WaitForSeconds(1f);
			i=2;

		if(i==2){
			yield return new WaitForSeconds(2f);
			i=0;
		}
		}
		}



	}

	private void OnTriggerEnter2D(Collider2D col) {

		// Any bullet hit is ignored while knockback is active. The knockback flag must be set
		// before OutOfKnockBack starts, or that coroutine would skip its reset.
		if(col.tag == "Bullet" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "BulletB" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "BulletC" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "BulletD" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		if(col.tag == "BulletE" && EnemyOnKnockBack == false){
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			EnemyKnocbak();
			StartCoroutine(OutOfKnockBack());
			StartCoroutine(ChangeColorEnemy());
		}

		// Sets PlayerScript.cgType to 6 on player contact while PlayerScript.OnHG is 0.
		if (col.tag == "Player" && PlayerScript.OnHG == 0) {
			PlayerScript.cgType = 6;}

		}
		/// <summary>
		/// Damage depends on player level: the same value below 15, then higher values for 15–19
		/// and for 20 or more. Against MaxHP 10, a Bullet needs ten hits below level 15 and four
		/// hits at level 20.
		/// </summary>
		public void DownHP(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP --;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 2;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 3;}
		else{
		actualHP --;}
		}
		public void DownHPb(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 2;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 3;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 5;}
		else{
		actualHP -= 2;}
		}
		public void DownHPc(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 5;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 6;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 7;}
		else{
		actualHP -= 5;}
		}
		public void DownHPd(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 3;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 5;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 6;}
		else{
		actualHP -= 3;}
		}
		/// <summary>
		/// BulletE removes 8, 9 or 12 by level band, so at level 20 a single hit takes 10 HP to −2.
		/// </summary>
		public void DownHPe(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 8;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 9;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 12;}
		else{
		actualHP -= 8;}
		}

		/// <summary>
		/// The sound plays only on hits the enemy survives. The defeat runs after 0.1 s through
		/// Invoke by name, and the knockback that follows this call prevents a second Invoke in
		/// that gap.
		/// </summary>
		public void CheckHP() {
		enemyDefeated = false;
		if(actualHP <=0) {
		Invoke ("EnemyDefeat", 0.1f);}
		else{
		audioSource.clip = soundDamage;
		audioSource.Play();
		}
		}
		public void EnemyDefeat () {
		// Destroy is deferred to the end of the frame, so the spawns and the experience reward
		// below still execute.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2){
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		PlayerScript.PlayerExp += 15f;

		}
		private void EnemyKnocbak(){
		if(enemyDefeated == false && EnemyOnKnockBack == false){
		EnemyOnKnockBack = true;
		 }
	
		}

		private IEnumerator OutOfKnockBack(){ 
		if (EnemyOnKnockBack == true){
		yield return new WaitForSeconds(1f);
		EnemyOnKnockBack = false;
		}		 
		}

		/// <summary>
		/// Each hit dims the sprite to about 29% opacity for 2 s, which outlasts the 1-second
		/// knockback, so fades from two hits can overlap.
		/// </summary>
		private IEnumerator ChangeColorEnemy(){
		Color blink = new Color (1f, 1f, 1f, 0.294117647f);
		spriteRenderer.color = blink;
		yield return new WaitForSeconds(2f);
		Color blink1 = new Color (1f, 1f, 1f, 1f);
		spriteRenderer.color = blink1;
		}	
	/// <summary>
	/// Draws all four range circles in the editor, including rangePersecution.
	/// </summary>
	private void OnDrawGizmos() {
		 Gizmos.color = Color.green;
		 Gizmos.DrawWireSphere(transform.position, rangeVision);
		 Gizmos.DrawWireSphere(transform.position, rangeClose);
		 Gizmos.DrawWireSphere(transform.position, rangeAttack);
		 Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
