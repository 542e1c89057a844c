/*
 * Runs one ranged enemy that locates the Player-tagged object in Start. Each physics step it
 * chases inside rangePersecution, faces the player by mirroring its scale and fires a projectile
 * inside rangeAttack. Firing is followed by a 2.5 s cooldown. Bullet-tagged triggers take HP
 * according to the tag and PlayerScript.PlayerLevel, then start a 1 s knockback that stops
 * movement and blocks hits, plus a 2 s translucent flash. At zero HP, EnemyDefeat runs 0.1 s
 * later: it destroys the object, spawns particles, adds 15 PlayerExp and drops an orb when i is 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Enemy11Script : MonoBehaviour{
	/// <summary>
	/// Filled in by Start, so the chase logic depends on exactly one lookup made before the first
	/// physics step.
	/// </summary>
	private Transform player;
	public float enemySpeed = 1.5f;
	public float rangeVision = 6.0f;
	public float rangeClose = 1.0f;
	public float rangeAttack = 3.0f;
	public float rangePersecution = 5.0f;
	public float MaxHP = 14f;
	public Rigidbody2D rb2D;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	/// <summary>
	/// Changed only by RandomizeDrop; EnemyDefeat reads it to decide the orb drop.
	/// </summary>
	int i;
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static and shared with every Enemy11Script instance, though not
	/// with Enemy11BScript. The other flags belong to each enemy, and its own Start resets them.
	/// </summary>
	public static bool faceLeft;
	public bool OnRange;
	public bool Attack;
	public float actualHP;
	public GameObject EnemyDefeatParticlesPrefab;
	public Transform EnDefPartic;
	public Transform PointImpact;
	public GameObject HitParticlesPrefab;
	public GameObject ProjectilPrefab;
	public Transform ProjectilSpawn;
	public static bool enemyDefeated;
	public bool EnemyOnKnockBack;
	public GameObject OrbePrefab;
	public Transform SpawnOrbe;
	public AudioSource audioSource;
	public AudioClip soundDamage;

	// Start is called before the first frame update
	void Start() {
		// Disables collisions between layers 9 and 10 across the whole physics world.
		Physics2D.IgnoreLayerCollision(9, 10);
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		// Going through Vector2 sets z to 0.
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
		// If no object has the Player tag, the lookup returns null and reading transform throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void FixedUpdate() {
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Knockback zeroes the speed, but chasing is skipped then anyway; the chase always moves
		// at 1.5 units per second.
		if(EnemyOnKnockBack) {
			enemySpeed = 0;
		} else if(!EnemyOnKnockBack) {
			enemySpeed = 1.5f;
		}
		if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0){
			Vector2 target = new Vector2(player.position.x, player.position.y);
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		if(playerPos <= rangeClose) {
			enemySpeed = 0;
		} else {
			enemySpeed = 1.5f;
		}
		// When neither branch matches, for example with ToEvent nonzero at a distance of 2,
		// OnRange keeps its previous value.
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
			OnRange = true;
		} else if(playerPos > rangeAttack) {
			OnRange = false;
		} else if(playerPos < rangeClose) {
			OnRange = false;
		}
		// Scale x is 1 when the player is to the left and -1 when to the right.
		if(player.position.x < transform.position.x){
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;
		} else if(player.position.x > transform.position.x){
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
		}
		Attacking();
		// Each step starts another coroutine; only those that begin while i is 0 advance it.
		StartCoroutine(RandomizeDrop());
	}

	void Attacking() {
		// Attack stays true for 2.5 s, which pauses chasing and blocks further shots.
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
			Attack = true;
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			StartCoroutine(CanAttack());
		}
	}

	IEnumerator CanAttack() {
		yield return new WaitForSeconds(2.5f);
		Attack = false;
	}

	public void SpawnProjectil() {
	}

	/// <summary>
	/// Once started while i is 0, it sets i to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s.
	/// </summary>
	IEnumerator RandomizeDrop() {
        if (i == 0) {
            yield return new WaitForSeconds(1);
            i = 1;
			if (i == 1) {
				yield return new WaitForSeconds(1);
				i = 2;
				if (i == 2) {
					yield return new WaitForSeconds(2);
					i = 0;	
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		// Hits are ignored while knocked back, which gives this enemy 1 s of invulnerability.
		if(col.tag=="Bullet" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			// Sets the flag only after damage is applied, and before OutOfKnockBack, which reads
			// the flag once.
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		if(col.tag == "BulletB" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPb();
			CheckHP();
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		if(col.tag == "BulletC" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPc();
			CheckHP();
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		if(col.tag == "BulletD" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPd();
			CheckHP();
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		if(col.tag == "BulletE" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHPe();
			CheckHP();
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		// Runs even during knockback and sets PlayerScript.cgType to 13 when PlayerScript.OnHG is
		// 0.
		if(col.tag=="Player" && PlayerScript.OnHG == 0) {
			PlayerScript.cgType = 13;
		}
	}

	/// <summary>
	/// Levels below 5 and 5 to 14 both take 1 HP; 15 to 19 take 2, and 20 or more take 3.
	/// </summary>
	public void DownHP() {
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) {
			actualHP -= 1;
		} else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			actualHP -= 2;
		} else if(PlayerScript.PlayerLevel >= 20) {
			actualHP -= 3;
		} else {
			actualHP -= 1;
		}
	}

	public void DownHPb() {
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) {
			actualHP -= 3;
		} else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			actualHP -= 5;
		} else if(PlayerScript.PlayerLevel >= 20) {
			actualHP -= 6;
		} else {
			actualHP -= 3;
		}
	}

	/// <summary>
	/// At level 20 or more, two hits take 14 HP through 5 to -4.
	/// </summary>
	public void DownHPc() {
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) {
			actualHP -= 5;
		} else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			actualHP -= 7;
		} else if(PlayerScript.PlayerLevel >= 20) {
			actualHP -= 9;
		} else {
			actualHP -= 5;
		}
	}
	
	/// <summary>
	/// Below level 15 it takes 4, one less than BulletC; from level 20 both take 9.
	/// </summary>
	public void DownHPd() {
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) {
			actualHP -= 4;
		} else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			actualHP -= 6;
		} else if(PlayerScript.PlayerLevel >= 20) {
			actualHP -= 9;
		} else {
			actualHP -= 4;
		}
	}

	/// <summary>
	/// At level 20 or more, two hits end the enemy: 14 - 12 = 2, then -10.
	/// </summary>
	public void DownHPe() {
		if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) {
			actualHP -= 7;
		} else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			actualHP -= 9;
		} else if(PlayerScript.PlayerLevel >= 20) {
			actualHP -= 12;
		} else {
			actualHP -= 7;
		}
	}

	/// <summary>
	/// HP at or below 0 schedules defeat 0.1 s later through Invoke.
	/// </summary>
	public void CheckHP () {
		enemyDefeated = false;
		if(actualHP <= 0) {
			Invoke("EnemyDefeat", 0.1f);
		}
	}

	public void EnemyDefeat () {
		// Destroy is deferred to the end of the frame, so particles, orb and experience still
		// follow.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if(i == 2) {
			Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		PlayerScript.PlayerExp += 15f;
	}

	void EnemyKnocbak () {
		if(enemyDefeated == false && EnemyOnKnockBack == false) {
			EnemyOnKnockBack = true;
		}
	}

	/// <summary>
	/// Returns the enemy to normal 1 s after a hit, re-enabling both chasing and damage.
	/// </summary>
	IEnumerator OutOfKnockBack () {
		if(EnemyOnKnockBack == true) {
			yield return new WaitForSeconds(1.0f);
			EnemyOnKnockBack = false;
		}
	}

	IEnumerator ChangeColorEnemy () {
		// An alpha of 75/255 keeps the sprite translucent for 2 s before restoring full opacity.
		Color col = new Color(1f, 1f, 1f, 75f / 255f);
		spriteRenderer.color = col;
		yield return new WaitForSeconds(2);
		Color col2 = new Color(1f, 1f, 1f, 255f / 255f);
		spriteRenderer.color = col2;
	}

	/// <summary>
	/// Shows the four ranges as green circles in the editor only.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
