/*
 * Drives an enemy that does not move itself, shoots at the player once they are within
 * rangeAttack, and takes level-scaled damage from five bullet tags. Start looks up the player by
 * tag and resets the health and flags. Each physics step, FixedUpdate measures the distance, fires
 * when the 3-second cooldown allows, sets the shared faceLeft flag and starts a drop-timer run. A
 * trigger hit removes HP, schedules defeat once HP reaches zero, and opens a knockback window that
 * blocks further hits. EnemyDefeat spawns particles, an orb when the drop counter is 2, and 30
 * experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy04Script : MonoBehaviour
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
	private Transform player;
	/// <summary>
	/// Drop-cycle counter, written by RandomizeDrop and read by EnemyDefeat to decide whether to
	/// spawn the orb.
	/// </summary>
	private	int i;
	public 	float playerPos;

	// BOOLEAN //
	public 	static	bool faceLeft;
	public	bool OnRange;
	/// <summary>
	/// These flags belong to each Enemy04Script instance, so one firing or being knocked back
	/// affects only itself.
	/// </summary>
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
		// This turns off contacts between layers 9 and 10 for every object in the scene, not only
		// for this one.
		Physics2D.IgnoreLayerCollision(9,10,true);
		actualHP = MaxHP;


		rb2D = GetComponent<Rigidbody2D>();
		// Assigning through Vector2 sets z to 0 and keeps x and y.
		transform.position = new Vector2(
			transform.position.x,
			transform.position.y
		);

		// This flag is static, so every instance shares it and each Start clears it for all of
		// them.
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
		// Needs an object tagged Player when Start runs, because FixedUpdate reads player from the
		// first physics step on. FindGameObjectWithTag returns null when nothing matches, and
		// reading .transform from null throws.
		player= GameObject.FindGameObjectWithTag("Player").transform;


	}

	private void FixedUpdate() {

		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Example with rangeAttack 2: at a distance of 1.9 the enemy fires if no cooldown is
		// running and PlayerScript.ToEvent is 0; at 2.0 or more it holds fire.
		if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0){
			Attacking();
		}

		// faceLeft is static and shared by every instance, so the last enemy to run decides it.
		// Equal x values leave it unchanged.
		if(player.position.x < transform.position.x){
			faceLeft = true;} 
		else if(player.position.x > transform.position.x) {
			faceLeft = false;
		}

		// Starts a new run every physics step. Runs that see i other than 0 finish immediately.
		StartCoroutine(RandomizeDrop());


	}
	private void Attacking(){
		Attack = true;
		Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		// The string must match a trigger parameter on the assigned Animator.
		animator.SetTrigger("E04A");
		StartCoroutine(CanAttack());

	}
	
	/// <summary>
	/// Attack stays true for these 3 seconds, which keeps FixedUpdate from firing again.
	/// </summary>
	private IEnumerator CanAttack(){
		yield return new WaitForSeconds(3f);
		Attack = false;
	}

	private IEnumerator RandomizeDrop()
	{
		// i is checked only once, when the run begins. The nested checks then follow the value
		// just written, giving a 4-second cycle: i is 0 for the first second, 1 for the next
		// second and 2 for the last two seconds.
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

		// Every bullet branch runs the same sequence and differs only in its damage method.
		// Setting knockback before starting OutOfKnockBack is what lets the flag clear again after
		// 1 second.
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

		// Writes 29 to PlayerScript.cgType on player contact, but only while PlayerScript.OnHG is
		// 0.
		if (col.tag == "Player" && PlayerScript.OnHG == 0) {
			PlayerScript.cgType = 29;}

		}
		/// <summary>
		/// Player levels below 5 and 5–14 share one damage value, and levels 15–19 and 20+ each
		/// raise it. Example: at level 3 a Bullet removes 1, so 9 hits are needed.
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
		/// At level 20 or higher BulletE removes 14, so one hit drops 9 HP to −5.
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
		/// Defeat waits 0.1 s and is found by the string "EnemyDefeat", so renaming the method
		/// stops defeats without a compile error. Knockback, set after this call, keeps a second
		/// hit from scheduling the Invoke again.
		/// </summary>
		public void CheckHP() {
		enemyDefeated = false;
		if(actualHP <=0) {
		Invoke ("EnemyDefeat", 0.1f);}
		}
		public void EnemyDefeat () {
		// The object is removed at the end of the frame, so the lines after this still run.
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

		/// <summary>
		/// Knockback clears only if it was active when the coroutine started, and the 1-second
		/// timer applies to this instance only.
		/// </summary>
		private IEnumerator OutOfKnockBack(){ 
		if (EnemyOnKnockBack == true){
		yield return new WaitForSeconds(1f);
		EnemyOnKnockBack = false;
		}		 
		}

		private IEnumerator ChangeColorEnemy(){
		// Fades the sprite to about 29% opacity and restores full opacity after 2 s. A new hit
		// after the 1-second knockback starts another fade that overlaps this one.
		Color blink = new Color (1f, 1f, 1f, 0.294117647f);
		spriteRenderer.color = blink;
		yield return new WaitForSeconds(2f);
		Color blink1 = new Color (1f, 1f, 1f, 1f);
		spriteRenderer.color = blink1;
		}	
	/// <summary>
	/// Draws the editor gizmo circles for the three ranges.
	/// </summary>
	private void OnDrawGizmos() {
		 Gizmos.color = Color.green;
		 Gizmos.DrawWireSphere(transform.position, rangeVision);
		 Gizmos.DrawWireSphere(transform.position, rangeClose);
		 Gizmos.DrawWireSphere(transform.position, rangeAttack);

	
	}
}
