/*
 * Runs one ranged enemy. On each physics step it measures its distance to the object tagged
 * Player, fires a projectile prefab when the player is within rangeShoot and off cooldown, and
 * records whether the player is within rangeAttack. Tagged bullet triggers subtract health
 * according to the bullet tag and PlayerScript.PlayerLevel. CheckHP then queues EnemyDefeat, which
 * removes the enemy, spawns effects, optionally drops an orb based on the counter i and awards
 * experience. Coroutines share the instance flags and i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health, flags and timers belong to each instance. The damage amounts, the experience reward and
/// the delays are fixed in code, while MaxHP and the ranges come from the Inspector.
/// </summary>
public class E03E3Script : MonoBehaviour
{
     /// <summary>
     /// Copied to actualHP in Start only, so later edits leave current health unchanged.
     /// </summary>
     public float MaxHP = 190f; 
     private Transform player;
     public SpriteRenderer spriteRenderer;
	 public Animator animator;
	 public Collider2D colaider;
     public float rangeClose = 1f;
	 /// <summary>
	 /// Firing distance. With the defaults (3 within rangeAttack's 5), a player close enough to be
	 /// shot is also in range.
	 /// </summary>
	 public float rangeShoot = 3f;
     public float rangeAttack = 5f;
	 
	/// <summary>
	/// Stores the distance to the player, not a position, and is refreshed every FixedUpdate.
	/// </summary>
	public float playerPos;
	public float actualHP;

	/// <summary>
	/// Phase counter advanced by RandomizeDrop through 0, 1 and 2; an orb drops only if it is 2 at
	/// defeat.
	/// </summary>
	int i;

	/// <summary>
	/// enemyDefeated is static, so every instance of this class shares one copy and each Start
	/// resets it for all; the other flags are per instance.
	/// </summary>
	public bool OnRange;
     public bool OnAttack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
	
	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject Enemy03CBulletPrefab;
	public GameObject OrbePrefab;
	
	public Transform EnDefPartic;
	public Transform PointImpact;
	public Transform ProjectilSpawn;
	public Transform SpawnOrbe;
	
	
	 public AudioSource audioSource;
    public AudioClip soundDamage;

     void Start ()
    {
		// IgnoreLayerCollision changes a global Physics2D setting for layers 9 and 10, not just
		// this object's colliders.
		Physics2D.IgnoreLayerCollision(9, 10);
		actualHP =  MaxHP;
		
		// Setting the position from a Vector2 zeroes z and keeps x and y.
		transform.position = new Vector2(transform.position.x,
                                            transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        OnAttack = false;
        // Throws NullReferenceException if no active object has the Player tag, and then the lines
        // after it in Start are skipped.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyKnockBack = false;
        CanMove = true;
        

    }
	
	private void FixedUpdate()
    {

        // Example: a player 2.4 units away, with OnAttack false and ToEvent 0, triggers a shot
        // because 2.4 < 3. At 4 units there is no shot, but OnRange becomes true.
        playerPos = Vector2.Distance(player.position, transform.position);
        if (playerPos < rangeShoot && OnAttack == false && PlayerScript.ToEvent == 0)
        {
            Attack();
        }
        // When the distance equals rangeAttack exactly, neither branch runs and OnRange is left
        // unchanged.
        if (playerPos < rangeAttack)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
		
		// Only a run that finds i at 0 moves it forward; runs started at 1 or 2 end straight away.
		StartCoroutine(RandomizeDrop());
	}
	private void Attack()
    {
		
        // Raised before the spawn so the following steps do not fire; CanAttack lowers it after
        // 2.5 s, which sets the shot interval.
        OnAttack = true;
			
			Instantiate(Enemy03CBulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			


        StartCoroutine(CanAttack());

    }

     IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }
	
    /// <summary>
    /// One full run keeps i at 0 for 1 s, at 1 for 1 s, then at 2 for 2 s before resetting it to 0.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                    

                }
            }

        }
    }
	
	 /// <summary>
	 /// A collider has a single tag, so at most one bullet branch runs per contact. The branches
	 /// differ only in the damage method they call.
	 /// </summary>
	 private void OnTriggerEnter2D(Collider2D col)
    {

        

        if (col.tag == "Bullet")
        {
            // With EnemyKnockBack set, the hit is ignored entirely: no particles and no damage.
            if (EnemyKnockBack == false)
            {
				
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
					
                // Damage comes first so that CheckHP tests the updated health.
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());               
                StartCoroutine(ChangeColorEnemy());
            }

        }

        if (col.tag == "BulletB")
        {
            if (EnemyKnockBack == false)
            {
				
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
					
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());               
                StartCoroutine(ChangeColorEnemy());
            }

        }
		
		 if (col.tag == "BulletC")
        {
            if (EnemyKnockBack == false)
            {
				
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
					
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());               
                StartCoroutine(ChangeColorEnemy());
            }

        }
		
		if (col.tag == "BulletD")
        {
            if (EnemyKnockBack == false)
            {
				
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
					
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());               
                StartCoroutine(ChangeColorEnemy());
            }

        }
		
		if (col.tag == "BulletE")
        {
            if (EnemyKnockBack == false)
            {
				
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
					
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());               
                StartCoroutine(ChangeColorEnemy());
            }

        }
		     // Touching the player sets PlayerScript.cgType only while PlayerScript.OnHG is 0;
		     // this enemy's health is not touched.
		     if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 1;
               
            }

        }

    }
	
	
	/// <summary>
	/// Levels below 5 and from 5 up to 15 both lose 1 point, from 15 up to 20 lose 2, and 20 or
	/// more lose 3.
	/// </summary>
	public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP-= 1;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 2;
        }
		else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 3;
        }
        else
        {
            actualHP-= 1;
        }
    }
	
	/// <summary>
	/// Uses DownHP's level bands with 3, 5 and 6 points; DownHPc holds identical values for
	/// BulletC.
	/// </summary>
	public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP-= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5;
        }
		else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6;
        }
        else
        {
            actualHP-= 3;
        }
    }
	
	public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP-= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5;
        }
		else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6;
        }
        else
        {
            actualHP-= 3;
        }
    }
	
	/// <summary>
	/// Largest table at 9, 12 or 15. Example: at level 16, 190 HP loses 12 per hit, so 15 hits
	/// leave 10 and the 16th defeats the enemy.
	/// </summary>
	public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP-= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 12;
        }
		else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 15;
        }
        else
        {
            actualHP-= 9;
        }
    }
	
	/// <summary>
	/// Costs 7, 9 or 12 by band; at level 20 or more, 16 hits are needed on 190 HP because 15 × 12
	/// is 180.
	/// </summary>
	public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP-= 7;
        }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9;
        }
		else if (PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 12;
        }
        else
        {
            actualHP-= 7;
        }
    }
	
	
	 public void CheckHP()
    {
        enemyDefeated = false;
        // Equivalent to actualHP <= 0, since health can pass zero: 10 minus a 12-point hit gives
        // −2.
        if(actualHP == 0 || actualHP < 0)
        {
            // A further hit inside the 0.1 s delay queues no second EnemyDefeat call.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat",0.1f);
        }
        
    }
	
	  /// <summary>
	  /// Destroy is applied at the end of the frame, so the spawns and the experience award below
	  /// still run. i is checked at this moment for the orb.
	  /// </summary>
	  public void EnemyDefeat()
    {
        Destroy(this.gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if (i == 2)
                    {
						Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
                    }
		// Always grants 120 experience, whichever bullet landed the final hit and whatever the
		// player's level.
		PlayerScript.PlayerExp += 120;
    }
	
	/// <summary>
	/// Returns immediately if neither flag is set. Otherwise it clears EnemyOnKnockBack after 0.5
	/// s, then EnemyKnockBack after a further 1.5 s.
	/// </summary>
	IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(.5f);
            EnemyOnKnockBack = false;
        }

        if (EnemyKnockBack == true)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }
    /// <summary>
    /// Sets the sprite to white at about 29% alpha for one second, then back to opaque white,
    /// replacing any tint applied elsewhere.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

        Color originalcolor = new Color(1, 1, 1, .294118f);
        spriteRenderer.color = originalcolor;
        yield return new WaitForSeconds(1);
        Color originalC = new Color(1, 1, 1, 1);
        spriteRenderer.color = originalC;
    }
	
	 /// <summary>
	 /// Draws the three ranges as wire circles in the editor only; play is unaffected.
	 /// </summary>
	 private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
