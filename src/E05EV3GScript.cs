/*
 * The enemy chases and shoots the object tagged Player: each fixed step it computes the distance,
 * steps toward the player when close enough and not busy, sets OnRange from rangeAttack and lets
 * Attacking fire a timed pair of projectiles. Health lives in actualHP; trigger hits subtract a
 * tag-dependent amount, RefreshHP sets the bar's target, and EnemyHPController eases the fill and
 * clamps HP each step. Knockback, the hit flash, the attack cooldown and the drop counter i are
 * all driven by coroutines or Invoke. PlayerScript statics supply level and event state, and
 * receive experience and score on death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class E05EV3GScript : MonoBehaviour
{
	public float enemySpeed = 3.5f;

    	public float rangeVision = 6f;
    	public float rangeClose = 1f;
    	public float rangeShoot = 1.5f;
    	public float rangeAttack = 2.5f;
    	public float rangePersecution = 5f;

	Transform player;
    
    	public SpriteRenderer spriteRenderer;
    	public Animator animator;
	public Rigidbody2D rb2D;
    	public Collider2D colaider;
    	private float inicialSpeed = 2f;

	public float actualHP;
	public float MaxHP;
	
	int i ;
    public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;

    	/// <summary>
    	/// faceLeft and enemyDefeated are static and shared by all instances. Knockback or an attack
    	/// cooldown on one enemy pauses moving and firing for that enemy only.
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

	public GameObject EnemyDefeatParticlesPrefab;
	public GameObject HitParticlesPrefab;
	public GameObject OrbePrefab;
	public GameObject ProjectilPrefab;
	public GameObject DropRecoveryPrefab;

	public AudioSource audioSource;
	public AudioClip soundDamage;

	Transform colPos;

	public float PLD;
  	public float PLDamage;
	
	private float speed = 100f;

	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
  	private float actualState;

	public Transform CanvasPos;
	public GameObject CanvasE;

	void Start()
	{
		// Global setting: affects collisions between layers 9 and 10 for all objects in the scene.
		Physics2D.IgnoreLayerCollision(9, 10);

		PLD = PlayerScript.PlayerLevel;
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		// The Vector2 assignment sets z to 0.
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
	    	// Throws if no object carries the Player tag.
	    	player = GameObject.FindGameObjectWithTag("Player").transform;
		
	    	actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

		EnemyHPBarr.fillAmount = 1f;
        // Starts full, since actualHP equals MaxHP at this point.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate()
    {
		animator.SetBool("Move", true);
		
		EnemyMaxHPtext.text = MaxHP.ToString();

		EnemyHPController();

		// Places the health canvas one unit above CanvasPos.
		CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
            	if (EnemyOnKnockBack == true)
            	{
                	enemySpeed = 0.0f;
            	}
            	else if (EnemyOnKnockBack == false)
            	{
                	enemySpeed = 3.5f;
            	}
				// Chasing needs all four: within rangePersecution (5 by default), outside the 0.1
				// s post-hit window, no volley in its 3 s cooldown, and PlayerScript.ToEvent equal
				// to 0.
				if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && (PlayerScript.ToEvent == 0))
        		{

            		var posPlayer = new Vector2(player.position.x, player.position.y); 

               		// enemySpeed times the fixed step, for example 3.5 × 0.02 = 0.07 units per
               		// step.
               		var newPos = Vector2.MoveTowards(rb2D.position, posPlayer, enemySpeed * Time.deltaTime);
					rb2D.MovePosition(newPos);
				}
		if (playerPos <= rangeClose)
        	{
			enemySpeed = 0.0f;
		}
		else
		{
            		enemySpeed = 3.5f;
		}

        // Below rangeAttack (2.5) with no event the enemy is in range, and above it out of range;
        // otherwise the flag is cleared only when the player is closer than rangeClose and is left
        // as it was in every other case.
        if (playerPos < rangeAttack && (PlayerScript.ToEvent == 0))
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
		// Mirrors the sprite through its x scale and mirrors the health canvas to match.
		if (player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		}
		else if (player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
		}
		
		Attacking();	
		// Started every step; runs started while i is 0 overlap, so i cycles roughly 1 s at 0, 1 s
		// at 1 and 2 s at 2, and orbs drop on deaths in the last half of the cycle.
		StartCoroutine(RandomizeDrop());
		int itemDrop = Random.Range(0, RandomDrop.Length);
    }

	private void Attacking()
    {
		if (OnRange == true)
		if (Attack == false)
		if ((PlayerScript.ToEvent == 0))
		{
			Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
			// String-based Invoke: the name must match SpawnProjectil exactly.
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
	/// If i isn't 0 on entry the body is skipped; otherwise it sets i to 1 at 1 s, to 2 at 2 s and
	/// to 0 at 4 s.
	/// </summary>
	IEnumerator RandomizeDrop()
	{
		if (i == 0)
		{
			yield return new WaitForSeconds(1f);
            i = 1;
			if (i == 1)
			{
				yield return new WaitForSeconds(1);
				i = 2;
				if (i==2)
				{
					yield return new WaitForSeconds(2);
					i = 0;
				}
			}
		}
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun") //Daño Gatlingun.
		{
			// Gatling bullets use the longer 0.3 s EnemyKnockBack gate and spawn particles at the
			// bullet itself; every other weapon uses the 0.1 s EnemyOnKnockBack gate and
			// PointImpact.
			if (EnemyKnockBack != true)
			{
				colPos = col.transform;
				Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
				DownHP();
               	CheckHP();

              	StartCoroutine(OutOfKnockBack());
               	StartCoroutine(ChangeColorEnemy());
			}
		}
        // Each accepted hit restarts the knockback and flash coroutines after the HP check.
        if (col.tag == "Bullet") //Daño Normal.
		{
			if (EnemyOnKnockBack != true)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHP();
				CheckHP();

				StartCoroutine(OutOfKnockBack());
				StartCoroutine(ChangeColorEnemy());
			}
		}
        if (col.tag == "BulletB")
        {
			if (EnemyOnKnockBack != true)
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
			if (EnemyOnKnockBack != true)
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
			if (EnemyOnKnockBack != true)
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
			if (EnemyOnKnockBack != true)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPe();
               	CheckHP();

               	StartCoroutine(OutOfKnockBack());
               	StartCoroutine(ChangeColorEnemy());
			}
        }
        if (col.tag == "Grenade")
        {
			if (EnemyOnKnockBack != true)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPG();
               	CheckHP();

               	StartCoroutine(OutOfKnockBack());
               	StartCoroutine(ChangeColorEnemy());
			}
        }
        if (col.tag == "Splash")
        {
			if (EnemyOnKnockBack != true)
			{
				Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
				DownHPS();
               	CheckHP();

               	StartCoroutine(OutOfKnockBack());
               	StartCoroutine(ChangeColorEnemy());
			}
        }
        if (col.tag == "Player")
        {
            var OnHG = PlayerScript.OnHG;
        }
    }

	//Da dano al enemigo dependiendo del arma del jugador.
    public void DownHP()
    {
		// Example at level 10: PLDamage 20.5 against 98 HP leaves 77.5, a bar target of about
		// 0.79.
		actualHP = actualHP - PLDamage;
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPG()
    {
		// Grenade deals a flat 30 and Splash a flat 25, independent of level.
		actualHP = actualHP - 30;
        RefreshHP(actualHP/ MaxHP);
    }
	    public void DownHPS()
    {
		actualHP = actualHP - 25;
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPb()
    {
        // Example at level 10: B hits for 30.5, C for 29.5, E for 27.5 and D for 26.5.
        actualHP = actualHP - (PLDamage + 10);
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP/ MaxHP);
    }
	//Verifica su la vida es 0 para morir.
    public void CheckHP()
    {
        enemyDefeated = false;
        // Compared before any clamp, so overkill still counts; death follows 0.1 s later through a
        // string-named Invoke.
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

    //Actualiza la vida del enemigo.
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount!=actualState)
        {
            // MoveTowards caps each change at speed × deltaTime, which is 2 per 0.02 s step, so
            // the fill jumps straight to the target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // HP is clamped to 0..MaxHP after the bar target was already set from the unclamped value.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
		if (actualHP < 0)
		{
			actualHP = 0;
		}
    }

	//Verifica si enemigo esta muerto y suelta powerup.
    public void EnemyDefeat()
    {
		// Destroy only takes effect after the current frame, so the lines below still execute.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // An orb drops only when the drop cycle is at 2, and the recovery item only when
        // DropRecovery is exactly 1.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Adds 22 experience and 40 score per kill to the static player totals.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 22;
        PlayerScript.Score = PlayerScript.Score + 40;
	}

	//Formula para el maxhp del enemigo.

	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// Level 10: 10 × 2 + 1 − 0.5 = 20.5.
		PLDamage = PLD * 2 + 1 - 0.5f;
                // Five identical branches for levels 5 through 25 in steps of 5; for example level
                // 20 gives PLDamage 40.5 and MaxHP (41 × 3) + 35 = 158. Any other level leaves
                // MaxHP unchanged.
                if (PlayerScript.PlayerLevel == 5)
                {
			MaxHP = ((PLDamage + 0.5f) * 3) + 35;
                }
                if (PlayerScript.PlayerLevel == 10)
                {
			MaxHP = ((PLDamage + 0.5f) * 3) + 35;
                }
                if (PlayerScript.PlayerLevel == 15)
                {
			MaxHP = ((PLDamage + 0.5f) * 3) + 35;
                }
                if (PlayerScript.PlayerLevel == 20)
                {
			MaxHP = ((PLDamage + 0.5f) * 3) + 35;
                }
                if (PlayerScript.PlayerLevel == 25)
                {
			MaxHP = ((PLDamage + 0.5f) * 3) + 35;
                }
	}

	private IEnumerator OutOfKnockBack()
    {
        // Both flags rise together; EnemyOnKnockBack falls after 0.1 s and EnemyKnockBack 0.2 s
        // later, at 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // A 0.2 s flash: yellow tint, then translucent white, then opaque white.
        Color changeColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = changeColor;

		yield return new WaitForSeconds(0.1f);
        
		Color normalColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = normalColor;

		yield return new WaitForSeconds(0.1f);

		Color normalColor1 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = normalColor1;
    }

	private void OnDrawGizmos()
   	{
        // Scene-view circles for rangeVision, rangeClose and rangeAttack.
        Gizmos.color = Color.green;
       	Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
