/*
 * Drives a 2D enemy that walks toward the player, fires a projectile when close, and takes
 * level-scaled damage from tagged bullets. FixedUpdate does the per-step work in order: it
 * measures the distance, moves the Rigidbody2D, sets OnRange and facing, settles the E014CMove
 * animator flag, restarts the drop timer, then calls Attacking. Attacking and its CanAttack
 * coroutine share the Attack and CanMove flags to pace shots. OnTriggerEnter2D sends each hit
 * through a DownHP variant and then CheckHP, which schedules EnemyDefeat once HP reaches zero. The
 * counter i, cycled by RandomizeDrop, decides at death whether an orb is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class E014CScript : MonoBehaviour
{
    /// <summary>
    /// Starting health, copied into actualHP by Start; hits lower actualHP, and CheckHP treats 0 or
    /// less as death.
    /// </summary>
    public float MaxHP = 175f;
    public float actualHP;
    Transform player;
    public float enemySpeed = 2;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Drop phase counter that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns the orb
    /// only when it reads 2.
    /// </summary>
    int i;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every E014CScript in the scene shares them; attack
    /// and knockback state is kept per enemy.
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
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    public float playerPos;
	public Vector2 EnemyPos;
	public Vector2 EnemyPosMove;
	public float EnemyOnMove;
	public float EnemyOnMovefloat;
	void Start()
    {
	    // This switches off contacts between layers 9 and 10 for the whole physics scene, not just
	    // for this object, and the setting stays after this enemy is destroyed.
	    Physics2D.IgnoreLayerCollision(9, 10, true);	
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position converts it to a Vector3 with z = 0, so this places the
        // enemy on the z = 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
		CanMove = true;
        Attack = false;
		// The scene must contain an object tagged Player when this runs; otherwise
		// FindGameObjectWithTag returns null and reading transform throws.
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Reference point for the move animation: FixedUpdate compares the position recorded at
		// the end of the last step with it, and Attacking moves it to where each shot was fired.
		EnemyPos = new Vector2(transform.position.x, transform.position.y);
		EnemyOnMove = 0;
    }
    void FixedUpdate()
    {
		// Straight-line distance to the player; every range test in this step uses this one value.
		playerPos = Vector2.Distance(player.position, rb2D.position);
		if (EnemyOnKnockBack == true) {
			enemySpeed = 0;
		}
		else if (EnemyOnKnockBack == false) {
			enemySpeed = 2;
		}
		// This test runs after the knockback test and assigns enemySpeed on both branches, so the
		// speed used for the move is 0 inside rangeClose and 2 outside it. Example: at distance
		// 0.8 with rangeClose 1 the speed is 0, so MoveTowards returns the current position.
		if(playerPos <= rangeClose)
			enemySpeed = 0;
		else
			enemySpeed = 2;

			
		// Chasing needs the player within rangeVision, PlayerScript.ToEvent at 0, and CanMove,
		// which Attacking clears for 0.5 s after each shot.
		if(playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
		{
			// Aims at a point one unit to the left of the player, whichever side the enemy is on.
			Vector2 target = new Vector2(player.position.x - 1, player.position.y);
			// Inside FixedUpdate, Time.deltaTime returns the fixed step. With a 0.02 s step and
			// speed 2, the enemy moves at most 0.04 units per step, and MoveTowards never carries
			// it past the target.
			Vector2 newPosition = Vector2.MoveTowards (rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}
		
        // The third branch is reached only when the first two fail, which happens at exactly
        // rangeAttack or while ToEvent is not 0 within rangeAttack. It then acts only inside
        // rangeClose. In the other cases that reach it, OnRange keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
		{
			OnRange = true;
		}
		else if(playerPos > rangeAttack)
	    {
		    OnRange = false;
	    }
	    
		else if(playerPos < rangeClose)
		{
			OnRange = false;	
			animator.SetBool("E014CMove" , false);
		}
		
		// The x scale is 1 when the player is to the left and -1 when to the right; at equal x
		// neither branch runs and the previous facing stays. faceLeft is shared, so it holds the
		// result of whichever instance ran last.
		if(player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1,1,1);
			faceLeft = true;
		}	  
		else if(player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1,1,1);
			faceLeft = false;
		}
       //ANIMACAO
		if(EnemyPosMove != EnemyPos)
		{
		    EnemyOnMove = 1;
		}
		        
		if(EnemyOnMove == 1)
		   {
		      animator.SetBool("E014CMove", true);
		   }
		else
		{
            animator.SetBool("E014CMove", false);
		}
        // Later SetBool calls overwrite earlier ones in the same step, so the EnemyOnMove result
        // above is always replaced here. E014CMove ends true only when CanMove is true and the
        // distance lies strictly between rangeClose and rangeVision.
        if(CanMove == true)
        {
           animator.SetBool("E014CMove", true);
        }
        if(CanMove == false)
        {
           animator.SetBool("E014CMove", false);
        }
		if(playerPos <= rangeClose)
        {
           animator.SetBool("E014CMove", false);
        }
        if(playerPos >= rangeVision)
		{
		    animator.SetBool("E014CMove", false);
		}
      
        // A new RandomizeDrop starts on every physics step. Runs that begin while i is not 0 end
        // at once. Runs that begin while i is 0 set it to 1, 2 and back to 0 after 1, 2 and 4 s,
        // and overlapping runs interleave their writes.
        StartCoroutine(RandomizeDrop());
		// Attacking runs after the OnRange update so that it sees this step's range result.
		Attacking();
		// Recorded at the end of the step for the next step's comparison with EnemyPos.
		EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
	
    /// <summary>
    /// Fires at most one projectile per Attack cycle: the guard needs Attack to be false, and
    /// setting it true here blocks later steps until CanAttack clears it. Movement stops and
    /// EnemyOnMove resets before the spawn, and the projectile takes ProjectilSpawn's position and
    /// rotation.
    /// </summary>
    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
		    Attack = true;
		    CanMove = false;
		    EnemyOnMove = 0;
		    animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }
	
	/// <summary>
	/// Paces one shot: movement resumes 0.5 s after firing, and the next shot is allowed 2.5 s
	/// after that, so shots are at least 3 s apart.
	/// </summary>
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(.5f);	
		CanMove = true;
        yield return new WaitForSeconds(2.5f);
		Attack = false;
	}
	
	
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
	
    /// <summary>
    /// Each bullet tag selects its own damage method. Every hit path then spawns particles at
    /// PointImpact, checks for death, and starts the knockback and fade coroutines. A Player-tagged
    /// trigger only sets PlayerScript.cgType to 1, and only while PlayerScript.OnHG is 0.
    /// </summary>
    void OnTriggerEnter2D(Collider2D  col)
    {
        if (col.tag == "Bullet" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletB" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletC" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletD" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletE" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		if (col.tag == "Player" && PlayerScript.OnHG == 0)
		{   
		    PlayerScript.cgType = 1;
		}
    }
	
    /// <summary>
    /// Damage by player level: a level below 5 and a level from 5 to under 15 both take 1, 15 to
    /// under 20 takes 2, and 20 or above takes 3. The other variants use the same bands with larger
    /// steps: b 2/3/5, c 3/5/6, d 5/7/9, e 9/11/14.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 1;
            return;
        }
        if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= (2);
            return;
        }
        if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 3f;
            return;
        }
		else
		{
			actualHP -= 1;
		}
    }
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 2;
            return;
        }
        if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= (3f);
            return;
        }
        if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 5f;
            return;
        }
		else
		{
			actualHP -= 2;
		}
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 3;
            return;
        }
        if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= (5);
            return;
        }
        if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6f;
            return;
        }
		else
		{
			actualHP -= 3;
		}
    }
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 5;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 7;
            return;
        }
        if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 9f;
            return;
        }
		else
		{
			actualHP -= 5;
		}
    }
    /// <summary>
    /// Example: at level 20 each hit removes 14, so from 175 it takes 13 hits; 12 hits leave 7 and
    /// the 13th leaves -7.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 9;
            return;
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 11;
            return;
        }
        if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 14f;
            return;
        }
		else
		{
			actualHP -= 9;
		}
    }
    /// <summary>
    /// Death runs 0.1 s later through Invoke; more hits may land in that gap but do not schedule
    /// EnemyDefeat again.
    /// </summary>
    public void CheckHP()
    {
        // This static flag is shared by every instance, so any hit on any enemy clears it.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            if(!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
            return;
        }
        // Only a hit that leaves HP above 0 reaches here and plays the damage sound.
        audioSource.clip = soundDamage;
        audioSource.Play();
    }
    /// <summary>
    /// Destroy takes effect only at the end of the frame, so the particles, the orb check and the
    /// experience gain below still run. The orb appears only if i is 2 at this moment, and each
    /// defeat adds 95 experience.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if(i == 2)
		{
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
        PlayerScript.PlayerExp += 95;
    }
	
    /// <summary>
    /// Clears only flags that are already true when it starts: EnemyOnKnockBack after 0.2 s, then
    /// EnemyKnockBack 1.5 s later. If both are false, it ends at once.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
		if(EnemyOnKnockBack == true)
		{
           yield return new WaitForSeconds(.2f);
           EnemyOnKnockBack = false;
		}
		if(EnemyKnockBack == true)
		{
		   yield return new WaitForSeconds(1.5f);
           EnemyKnockBack = false;			
		}
    }
	
    /// <summary>
    /// Shows the sprite at 75/255 alpha, about 0.29, for 2 s, then restores opaque white.
    /// Overlapping hits each restore 2 s after their own start, so the earliest one to finish ends
    /// the fade.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color test = new Color(1.0f, 1.0f, 1f, 75f / (255f));
        spriteRenderer.color = test;
        yield return new WaitForSeconds(2.0f);
        Color original = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = original;
    }
	
    /// <summary>
    /// Draws each range as a green circle around the enemy in the scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
