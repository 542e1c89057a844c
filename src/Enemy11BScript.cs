/*
 * Runs one ranged enemy. Each physics step it measures the distance to the player, chases inside
 * rangePersecution, mirrors its scale to face the player and fires a projectile inside
 * rangeAttack. After each shot it waits out a 2.5 s cooldown with the "E011" animator flag set. A
 * trigger from a Bullet-tagged collider takes HP according to the tag and
 * PlayerScript.PlayerLevel. The hit also starts a 1 s knockback that halts movement and blocks
 * hits, and a 2 s translucent flash. At zero HP the object is destroyed after 0.1 s, spawns
 * particles, grants 15 PlayerExp and drops an orb when i is 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Enemy11BScript : MonoBehaviour{
	public float enemySpeed = 1.5f;
	public float rangeVision = 6.0f;
	public float rangeClose = 1.0f;
	public float rangeAttack = 3.0f;
	public float rangePersecution = 5.0f;
	public float MaxHP = 14f;
    /// <summary>
    /// Assigned in the Inspector; FixedUpdate reads it on every step, so it must be set before the
    /// first one.
    /// </summary>
    public Transform player;
	public Rigidbody2D rb2D;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	/// <summary>
	/// Only RandomizeDrop changes it, setting 1, 2 and 0 in turn; EnemyDefeat drops an orb only
	/// while it holds 2.
	/// </summary>
	int i;
	/// <summary>
	/// Holds a distance to the player, not a position, and is recomputed at the start of each
	/// FixedUpdate.
	/// </summary>
	public float playerPos;
	/// <summary>
	/// faceLeft and enemyDefeated are static, so every instance shares them. The other flags belong
	/// to each enemy, so a hit or attack pauses or blocks only that enemy.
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
		// The call switches off collisions between layers 9 and 10 for the whole physics world,
		// not only for this enemy.
		Physics2D.IgnoreLayerCollision(9, 10);
		actualHP = MaxHP;
		// Replaces any Inspector value with this object's own Rigidbody2D.
		rb2D = GetComponent<Rigidbody2D>();
		// Converting through Vector2 keeps x and y and sets z to 0.
		transform.position = new Vector2(transform.position.x, transform.position.y);
		// The field is static, so each enemy's Start clears it for every instance.
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		Attack = false;
	}

	void FixedUpdate() {
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Chasing below runs only when not knocked back, so the speed it uses is 1.5 in every
		// case.
		if(EnemyOnKnockBack) {
			enemySpeed = 0;
		} else if(!EnemyOnKnockBack) {
			enemySpeed = 1.5f;
		}
		if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0){
			Vector2 target = new Vector2(player.position.x, player.position.y);
			// Time.deltaTime inside FixedUpdate is the fixed step; at 0.02 s this moves 1.5 × 0.02
			// = 0.03 units, and MoveTowards stops on the player rather than overshooting.
			Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPos);
		}
		if(playerPos <= rangeClose) {
			enemySpeed = 0;
		} else {
			enemySpeed = 1.5f;
		}
		// With ToEvent nonzero and the distance between rangeClose and rangeAttack, no branch
		// matches and OnRange keeps its last value. For example, a distance of 2 keeps it and 0.5
		// clears it.
		if(playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
			OnRange = true;
		} else if(playerPos > rangeAttack) {
			OnRange = false;
		} else if(playerPos < rangeClose) {
			OnRange = false;
		}
		// A player to the left gives scale x = 1 and a player to the right gives -1; equal x
		// leaves facing and faceLeft unchanged.
		if(player.position.x < transform.position.x){
			transform.localScale = new Vector3(1, 1, 1);
			faceLeft = true;
		} else if(player.position.x > transform.position.x){
			transform.localScale = new Vector3(-1, 1, 1);
			faceLeft = false;
		}
		// Runs after OnRange is refreshed, so a shot uses this step's distance.
		Attacking();
		// A new coroutine starts on every physics step, so several can overlap and keep moving i.
		StartCoroutine(RandomizeDrop());
	}

	void Attacking() {
		// While Attack is true, the enemy neither fires again nor chases.
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
			Attack = true;
			animator.SetBool("E011",true);
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			StartCoroutine(CanAttack());
		}
	}

	/// <summary>
	/// Started once per shot; after 2.5 s it re-enables firing and chasing and clears the animation
	/// flag.
	/// </summary>
	IEnumerator CanAttack() {
		yield return new WaitForSeconds(2.5f);
		Attack = false;
		animator.SetBool("E011",false);
	}

	public void SpawnProjectil() {
	}

	/// <summary>
	/// A coroutine started while i is 1 or 2 ends at once without waiting or changing i.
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
		// Hits are ignored while knocked back. This gives 1 s of invulnerability after each hit.
		if(col.tag=="Bullet" && EnemyOnKnockBack == false) {
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
			DownHP();
			CheckHP();
			// EnemyKnocbak must set the flag before OutOfKnockBack starts, because that coroutine
			// checks the flag only once and ends without clearing it if it is false.
			EnemyKnocbak();
		    StartCoroutine (OutOfKnockBack());
			StartCoroutine (ChangeColorEnemy());
		}
		// Each tag has its own damage table below; BulletE takes the most at every level.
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
		// Contact with the player is not blocked by knockback.
		if(col.tag=="Player" && PlayerScript.OnHG == 0) {
			PlayerScript.cgType = 13;
		}
	}

	/// <summary>
	/// Levels below 5 use the same 1 HP as levels 5 to 14. At level 20 a 14 HP enemy needs five
	/// hits: 11, 8, 5, 2, -1.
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

	/// <summary>
	/// At level 15, three hits take 14 HP through 9 and 4 to -1.
	/// </summary>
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
	/// At level 20 or more, two hits defeat the enemy: 14 - 12 = 2, then -10.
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
	/// Defeat is scheduled 0.1 s later rather than run now.
	/// </summary>
	public void CheckHP () {
		enemyDefeated = false;
		if(actualHP <= 0) {
			Invoke("EnemyDefeat", 0.1f);
		}
	}

	public void EnemyDefeat () {
		// Destroy takes effect at the end of the frame, so the lines after it still run and can
		// read these transforms.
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
	/// Hits are ignored while the flag is set, so a new hit can start this coroutine only after the
	/// previous one has cleared the flag 1 s later.
	/// </summary>
	IEnumerator OutOfKnockBack () {
		if(EnemyOnKnockBack == true) {
			yield return new WaitForSeconds(1.0f);
			EnemyOnKnockBack = false;
		}
	}

	IEnumerator ChangeColorEnemy () {
		// An alpha of 75/255 makes the sprite translucent for 2 s, which outlasts the 1 s
		// knockback. A hit between 1 s and 2 s therefore starts a second, overlapping flash.
		Color col = new Color(1f, 1f, 1f, 75f / 255f);
		spriteRenderer.color = col;
		yield return new WaitForSeconds(2);
		Color col2 = new Color(1f, 1f, 1f, 255f / 255f);
		spriteRenderer.color = col2;
	}

	/// <summary>
	/// Editor-only drawing of the four ranges as green circles around the enemy.
	/// </summary>
	private void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
