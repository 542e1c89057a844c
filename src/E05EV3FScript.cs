/*
 * Each physics step the enemy measures its distance to the object tagged Player, walks toward it
 * inside rangePersecution, fires inside rangeAttack and turns to face it, while easing a floating
 * health bar toward its HP fraction. Trigger contacts choose a damage amount by the other
 * collider's tag, then CheckHP either plays a hurt sound or schedules EnemyDefeat. Coroutines and
 * Invoke calls time the Attack and knockback flags that decide whether the chase runs. Max HP and
 * hit damage are derived from PlayerScript.PlayerLevel at start, and death adds experience and
 * score back to PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Melee-range shooter that chases the player, fires two shots per attack, takes damage by weapon
/// tag and drops pickups on death. Each instance keeps its own attack and knockback flags.
/// </summary>
public class E05EV3FScript : MonoBehaviour
{
	/// <summary>
	/// Set to 3.5 or 0 at the start of every fixed step, before movement reads it, so a value set
	/// in the inspector has no effect.
	/// </summary>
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
	
	/// <summary>
	/// Drop-cycle counter that RandomizeDrop walks through 0, 1 and 2; an orb drops only if it is 2
	/// at death.
	/// </summary>
	int i ;
        public float DropRecovery;
	public float[] RandomDrop;

	public float playerPos;

    	/// <summary>
    	/// faceLeft and enemyDefeated are static and shared by all instances; the other flags are
    	/// kept per enemy.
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
	
	/// <summary>
	/// Fill units per second for the bar; at a 0.02 s step that is 2 per step, larger than the
	/// whole 0 to 1 range, so the bar reaches its target in one step.
	/// </summary>
	private float speed = 100f;

	public Image EnemyHPBarr;
	public Text EnemyMaxHPtext;
  	private float actualState;

	public Transform CanvasPos;
	public GameObject CanvasE;

	void Start()
	{
		// This is a global physics setting, so it stops contacts between layers 9 and 10 for every
		// object, not just this enemy.
		Physics2D.IgnoreLayerCollision(9, 10);

		PLD = PlayerScript.PlayerLevel;
		EnemyMaxHP();
		actualHP = MaxHP;
		rb2D = GetComponent<Rigidbody2D>();
		transform.position = new Vector2(transform.position.x, transform.position.y);
		enemyDefeated = false;
		EnemyOnKnockBack = false;
		EnemyKnockBack = false;
		CanMove = true;
		Attack = false;
	        // Requires an object tagged Player; without one this line throws and the remaining
	        // setup does not run.
	        player = GameObject.FindGameObjectWithTag("Player").transform;
		
	        actualState = EnemyHPBarr.fillAmount;
        	EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        	EnemyHPBarr.fillAmount = 1f;
        	// With actualHP just set to MaxHP this is 1, and RefreshHP makes 1 the target so the
        	// bar stays full.
        	EnemyHPBarr.fillAmount = actualHP/MaxHP;
        	RefreshHP(actualHP/MaxHP);
    	}

    	void FixedUpdate()
    	{
		animator.SetBool("Move", true);
		
		EnemyMaxHPtext.text = MaxHP.ToString();

		EnemyHPController();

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
		// In FixedUpdate Time.deltaTime is the fixed step, so with 0.02 s the enemy moves 0.07
		// units per step; the chase stops for 3 s after each volley and 0.1 s after each hit.
		if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && (PlayerScript.ToEvent == 0))
        	{

            		var posPlayer = new Vector2(player.position.x, player.position.y); 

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
        	// At exactly rangeAttack, or inside it while ToEvent is not 0, OnRange keeps its last
        	// value unless the player is closer than rangeClose.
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
		// Equal x values change nothing; faceLeft is static, so it reflects whichever enemy
		// updated last.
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

		// A coroutine starts every step, but only those started while i is 0 change it, so i
		// settles into a repeating cycle of about 1 s at 0, 1 s at 1 and 2 s at 2.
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
			// Invoke finds the method by its string name, so renaming SpawnProjectil drops the
			// second shot without a compile error; each shot uses ProjectilSpawn's pose at the
			// moment it spawns.
			Invoke("SpawnProjectil", 0.5f);

                	StartCoroutine(CanAttack());
            	}
        }

		private void SpawnProjectil()
		{
			Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
		}

		/// <summary>
		/// Example: shots at 0 and 0.5 s, CanMove back at 0.5 s, Attack cleared at 3 s, so the next
		/// volley can start no earlier than 3 s after this one.
		/// </summary>
		IEnumerator CanAttack()
        {
            yield return new WaitForSeconds(0.5f);
            CanMove = true;
            yield return new WaitForSeconds(2.5f);
            Attack = false;
        }

	/// <summary>
	/// A single run moves i from 0 to 1 after 1 s, to 2 after another 1 s, then back to 0 after 2 s
	/// more; it does nothing if i is not 0 on entry.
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
            // Gatling hits are gated by EnemyKnockBack, held for 0.3 s, while the other tags check
            // EnemyOnKnockBack, held for 0.1 s; gatling particles appear at the bullet instead of
            // at PointImpact.
            if (col.tag == "BulletGatlingun") //Daño Gatlingun.
            {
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
		// At level 5 PLDamage is 10.5, so a 68 HP enemy drops to 57.5 and the bar target to about
		// 0.85.
		actualHP = actualHP - PLDamage;
        RefreshHP(actualHP/ MaxHP);
    }
    public void DownHPG()
    {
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
        // Lettered weapons add a flat bonus to PLDamage; at level 5 B does 20.5, C 19.5, E 17.5
        // and D 16.5, while Grenade and Splash deal fixed amounts at any level.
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
        // Tested on the raw value before EnemyHPController clamps it; the killing hit plays no
        // hurt sound, and death waits 0.1 s.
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
        // Only stores the target; the bar moves on later steps, and after overkill the ratio can
        // be below 0.
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount!=actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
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
		// Destroy takes effect at the end of the frame, so the spawns and rewards below still run
		// and can read this object's transforms.
		Destroy(gameObject);
		Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 22;
        PlayerScript.Score = PlayerScript.Score + 40;
	}

	//Formula para el maxhp del enemigo.

	void EnemyMaxHP()
	{
		PLD = PlayerScript.PlayerLevel;
		// PLDamage = 2 × level + 0.5, for example 10.5 at level 5 and 20.5 at level 10.
		PLDamage = PLD * 2 + 1 - 0.5f;
                // Only levels 5, 10, 15, 20 and 25 assign MaxHP, each with (PLDamage + 0.5) × 3 +
                // 35, giving 68 at level 5 and 98 at level 10; any other level keeps the inspector
                // value.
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
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        // Per hit: both flags on at 0, EnemyOnKnockBack off at 0.1 s, EnemyKnockBack off at 0.3 s.
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {

        // Blue at two thirds gives a yellow tint for 0.1 s, then white at about 70% alpha for 0.1
        // s, then opaque white.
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
        		Gizmos.color = Color.green;
       			Gizmos.DrawWireSphere(transform.position, rangeVision);
        		Gizmos.DrawWireSphere(transform.position, rangeClose);
        		Gizmos.DrawWireSphere(transform.position, rangeAttack);
    	}

}
