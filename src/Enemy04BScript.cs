/*
 * Runs an enemy that does not move itself, fires a projectile at the player when they are close,
 * and loses health to trigger hits from five bullet tags. Each physics step, FixedUpdate measures
 * the distance to the inspector-assigned player, fires when allowed, updates the shared faceLeft
 * flag and starts a RandomizeDrop run. OnTriggerEnter2D applies damage scaled by player level,
 * schedules defeat once HP reaches zero, and opens a 1-second knockback window in which further
 * hits are ignored. RandomizeDrop steps the counter i through a timed cycle, and EnemyDefeat reads
 * that counter to decide whether an orb is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy04BScript : MonoBehaviour
{

	// SPRITERENDERER //
	public	SpriteRenderer spriteRenderer;

	//ANIMATOR //
	public	Animator animator;

	// RIGIDBODY 2D //
	public	Rigidbody2D rb2D;

	// COLAIDER 2D //
	public	Collider2D colaider;

	// POSIÇÃO //
	public 	Transform player;
	/// <summary>
	/// Step of the drop cycle. RandomizeDrop moves it 0→1→2→0 over time, and EnemyDefeat spawns the
	/// orb only while it holds 2.
	/// </summary>
	private int i;
	public 	float playerPos;

	// BOOLEAN //
	public 	static	bool faceLeft;
	/// <summary>
	/// These flags belong to each enemy, so one enemy's attack cooldown or knockback does not block
	/// the others.
	/// </summary>
	public	bool OnRange;
	public	bool Attack;
	
	// ENEMY HEALTH //
	public	float MaxHP=9f;
	public 	float actualHP;
	public	GameObject EnemyDefeatParticlesPrefab;
	public	Transform EnDefPartic;
	public	Transform PointImpact;
	
	// PROJECTIL //
	public	GameObject ProjectilPrefab;
	public	Transform ProjectilSpawn;
	
	//HIT PARTICLES//
	public GameObject HitParticlesPrefab;

	//BOOLEANS//
	public 	static bool enemyDefeated;
	public	bool EnemyOnKnockBack;

	// ORBE //
	public	GameObject OrbePrefab;
	public	Transform SpawnOrbe;

	//SOM//
	public AudioSource audioSource;
	public AudioClip soundDamage;

	// Range
	public float rangeVision = 5f;
	public float rangeClose = 2f;
	public float rangeAttack = 2f;


	private void Start() {
		// This applies to the whole physics world, not just this object: contacts between any
		// colliders on layers 9 and 10 stay off.
		Physics2D.IgnoreLayerCollision(9,10,true);
		actualHP = MaxHP;


		rb2D = GetComponent<Rigidbody2D>();
		// Building the position through Vector2 drops z, so the enemy sits at z = 0 with x and y
		// unchanged.
		transform.position = new Vector2(
			transform.position.x,
			transform.position.y
		);

		// enemyDefeated is static, so this resets it for every instance of the class whenever any
		// one of them starts.
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;


	}

	private void FixedUpdate() {

		playerPos = Vector2.Distance(player.position, rb2D.position);
		// The enemy fires only when the player is strictly closer than rangeAttack (2 by default),
		// no cooldown is running and PlayerScript.ToEvent is 0. At a distance of exactly 2 it does
		// not fire.
		if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0){
			Attacking();
		}

		// faceLeft is static, so the enemy that ran FixedUpdate last decides it for all of them.
		// When both x values are equal, it keeps its last value.
		if(player.position.x < transform.position.x){
			faceLeft = true;} 
		else if(player.position.x > transform.position.x) {
			faceLeft = false;
		}

		// A new run starts every physics step. Runs that begin while i is not 0 end at once.
		StartCoroutine(RandomizeDrop());


	}
	private void Attacking(){
		// Set before the cooldown starts, so steps during the next 3 seconds skip Attacking.
		Attack = true;
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		animator.SetTrigger("E04A");
		StartCoroutine(CanAttack());

	}
	
	private IEnumerator CanAttack(){
		yield return new WaitForSeconds(3f);
		Attack= false;
	}

	private IEnumerator RandomizeDrop()
	{
		// i is tested only when a run begins. After that, the inner checks see the value just
		// written, so one run moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0
		// after 2 s more. No random number is drawn.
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

		// Hits are ignored while EnemyOnKnockBack is true. EnemyKnocbak must run before
		// OutOfKnockBack starts, because that coroutine clears the flag only if it is already set
		// when it begins; in the reverse order the flag would never clear.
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

		// Contact with the player while PlayerScript.OnHG is 0 writes 5 to PlayerScript.cgType.
		if (col.tag == "Player" && PlayerScript.OnHG == 0) {
			PlayerScript.cgType = 5;}

		}
		/// <summary>
		/// Below level 5 and levels 5–14 remove the same amount, then the amount rises at 15 and at
		/// 20. Example: a Bullet hit at level 16 removes 2, so the default 9 HP lasts five hits.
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
		actualHP -= 3;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 5;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 6;}
		else{
		actualHP -= 3;}
		}
		public void DownHPc(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 2;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 5;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 6;}
		else{
		actualHP -= 2;}
		}
		public void DownHPd(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 5;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 7;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 9;}
		else{
		actualHP -= 5;}
		}
		/// <summary>
		/// At levels 15–19 a BulletE hit removes 12, more than MaxHP, so a single hit takes HP to 9
		/// − 12 = −3.
		/// </summary>
		public void DownHPe(){
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15){
		actualHP -= 9;}
		else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
		actualHP -= 12;}
		else if(PlayerScript.PlayerLevel >= 20){
		actualHP -= 14;}
		else{
		actualHP -= 9;}
		}

		/// <summary>
		/// The defeat is delayed 0.1 s and called through Invoke by method name, so renaming
		/// EnemyDefeat breaks it without a compile error. The knockback set right after this call
		/// blocks further hits during the delay, so the Invoke is scheduled only once.
		/// </summary>
		public void CheckHP() {
		enemyDefeated = false;
		if(actualHP <=0) {
		Invoke ("EnemyDefeat", 0.1f);}
		}
		public void EnemyDefeat () {
		// Destroy takes effect at the end of the frame, so the particle, orb and experience lines
		// below still run.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2){
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		PlayerScript.PlayerExp += 30f;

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

		private IEnumerator ChangeColorEnemy(){
		// The sprite stays at about 29% opacity for 2 s, which is longer than the 1-second
		// knockback. If a second hit lands at 1.5 s, the first fade still restores full opacity at
		// 2 s while the second fade keeps running.
		Color blink = new Color (1f, 1f, 1f, 0.294117647f);
		spriteRenderer.color = blink;
		yield return new WaitForSeconds(2f);
		Color blink1 = new Color (1f, 1f, 1f, 1f);
		spriteRenderer.color = blink1;
		}	
	/// <summary>
	/// Draws the range circles in the editor only. With the default rangeClose and rangeAttack both
	/// at 2, two of the circles coincide.
	/// </summary>
	private void OnDrawGizmos() {
		 Gizmos.color = Color.green;
		 Gizmos.DrawWireSphere(transform.position, rangeVision);
		 Gizmos.DrawWireSphere(transform.position, rangeClose);
		 Gizmos.DrawWireSphere(transform.position, rangeAttack);

	
	}
}
