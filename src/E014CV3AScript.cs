/*
 * Controls a 2D enemy variant whose health is set from the player's level at spawn and shown on a
 * bar canvas moved along with it. Start adds the enemy to StageTimeScript.NoEnemiesOnField, picks
 * MaxHP and fills the bar; EnemyDefeat later subtracts it again and grants experience and score.
 * Each FixedUpdate positions the canvas, chases the player, updates range and facing, settles the
 * animator flags and calls Attacking, which paces shots with CanAttack. Hits arrive through
 * OnTriggerEnter2D: each tag removes a flat amount through a DownHP method, RefreshHP sets the
 * bar's target, and CheckHP schedules death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class E014CV3AScript : MonoBehaviour
{
	public float enemySpeed = 2.5f;
	public float standardSpeed = 2.5f;
    public float actualHP;
	public float MaxHP;
	/// <summary>
	/// EnemyDefeat spawns the recovery item only when this equals exactly 1.
	/// </summary>
	public float DropRecovery;
	public float[] RandomDrop;
    Transform player;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    int i;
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
    //Ajudando o movimento do monstro acontecer "tranquilo"
    public float playerPos;
	public Vector2 EnemyPos;
	public Vector2 EnemyPosMove;
	public float EnemyOnMove;
	public float EnemyOnMovefloat;
	/// <summary>
	/// Transform of the last gatling bullet that hit; its position and rotation place that hit's
	/// particles.
	/// </summary>
	private Transform colPos;
	public float PLD; //Player Level Dif
	public float PLDamage; //Player Level Damage
    /// <summary>
    /// Target fill for the HP bar, set by RefreshHP; EnemyHPController moves the visible fill
    /// toward it.
    /// </summary>
    private float actualState;
	private float inicialSpeed = 2f;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
	/// <summary>
	/// Fill change per second of the bar. At 100 with a 0.02 s step, one call may move the fill by
	/// 2, which is more than the bar's whole 0 to 1 range, so the bar reaches its target in one
	/// call.
	/// </summary>
	private float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;
	void Start()
    {
		StageTimeScript.NoEnemiesOnField ++;
        PLD = PlayerScript.PlayerLevel; //RECEBE O LEVEL DO PLAYER
        // This must run before actualHP is set, because actualHP copies MaxHP.
        EnemyMaxHP();
	    Physics2D.IgnoreLayerCollision(9, 10, true);	
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Together these lines leave fillAmount at actualHP / MaxHP, which is 1 here because
		// actualHP was just set to MaxHP; RefreshHP also leaves actualState at 1.
		actualState = EnemyHPBarr.fillAmount;
		EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1;
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
		RefreshHP(actualHP / MaxHP);
		
		
    }
    void FixedUpdate()
    {
		if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
		{
			standardSpeed -= 1;
		}
		else if (GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
		{
			standardSpeed -= 0;
		}
		else if(GameStatusScript.EnemySpeedPurchased == 0)
		{
			standardSpeed -= 0;
		}

		// The Move flag is set true on every step regardless of range; E014CMove below is handled
		// separately.
		animator.SetBool("Move", true);
		EnemyMaxHPtext.text = MaxHP.ToString();
		EnemyHPController();		
        // Keeps the bar canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
		playerPos = Vector2.Distance(player.position, rb2D.position);
		playerPos = Vector2.Distance(player.position, rb2D.position);
		// Speed is 0 for the 0.1 s after each hit while EnemyOnKnockBack is true. Otherwise it is
		// 1.5 when GameStatusScript.EnemySpeedPurchased is 1 and 2.5 for any other value.
		if (EnemyOnKnockBack == true) {
			enemySpeed = 0;
		}
		else if (EnemyOnKnockBack == false) {
		    if(GameStatusScript.EnemySpeedPurchased == 1) {
			    enemySpeed = 1.5f;
			}
			else {
				enemySpeed = 2.5f;
			}
		}
		
			
		// With speed 2.5 and a 0.02 s step, the enemy moves up to 0.05 units per step toward a
		// point one unit left of the player.
		if(playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
		{
			Vector2 target = new Vector2(player.position.x - 1, player.position.y);
			Vector2 newPosition = Vector2.MoveTowards (rb2D.position, target, enemySpeed * Time.deltaTime);
			rb2D.MovePosition(newPosition);
		}
		
        // Same three-way test as in E014CScript: at exactly rangeAttack, or while ToEvent is not 0
        // outside rangeClose, OnRange keeps its previous value.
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
		
		// The canvas x scale takes the same sign as the body's, with a magnitude of 0.2.
		if(player.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1,1,1);
			faceLeft = true;
			CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);
		}	  
		else if(player.position.x > transform.position.x)
		{
			transform.localScale = new Vector3(-1,1,1);
			faceLeft = false;
			CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1);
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
        // The last write wins: E014CMove ends true only when CanMove is true and the distance lies
        // strictly between rangeClose and rangeVision.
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
      
		EnemyHPController();
        StartCoroutine(RandomizeDrop());
		Attacking();
		EnemyPosMove = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }
	
    /// <summary>
    /// Same pacing as in E014CScript: after one projectile, CanAttack allows movement after 0.5 s
    /// and the next shot 2.5 s later.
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
	
	IEnumerator CanAttack()
	{
		yield return new WaitForSeconds(.5f);	
		CanMove = true;
        yield return new WaitForSeconds(2.5f);
		Attack = false;
	}
	
	
	/// <summary>
	/// Started anew every step. Only runs that begin while i is 0 change anything, setting i to 1,
	/// 2 and 0 after 1, 2 and 4 s, which decides whether EnemyDefeat drops an orb.
	/// </summary>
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
    /// A collider carries one tag, so at most one branch runs per contact. Gatling hits check
    /// EnemyKnockBack and put their particles at the bullet; every other tag checks
    /// EnemyOnKnockBack and uses PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D  col)
    {
		// ------------ TIPO GATLINGUN -----------------//
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
			colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            // StartCoroutine runs OutOfKnockBack up to its first yield immediately, so both
            // knockback flags are true before the next trigger callback, even one in the same
            // physics step.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		// ------------ GUN ORI Level 1 -----------------//
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
	    if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		// ------------ GRANADA -----------------//
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
		// ------------ SPLASH GUN -----------------//
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
	// DANO GUN ORI LEVEL 1
    public void DownHP()
    {
		// Flat damage, independent of level. Example: with MaxHP 52 and 15 per hit, HP goes to 37,
		// 22, 7 and then -8, so the fourth hit kills; the bar target after the first hit is 37 /
		// 52, about 0.71.
		actualHP -= 15;
		// On the killing hit the ratio is negative, for example -8 / 52; EnemyHPController later
		// clamps actualHP to 0 but leaves actualState as set here.
		RefreshHP(actualHP / MaxHP);
    }
	// DANO GRANADA
    public void DownHPG()
    {
        // Grenade and level 2 shots both remove 20, and Splash matches level 1 at 15.
        actualHP -= 20;
		RefreshHP(actualHP / MaxHP);
    }
	// DANO SPLASH GUN
    public void DownHPS()
    {
		actualHP -= 15;
		RefreshHP(actualHP / MaxHP);
    }
    // DANO GUN ORI LEVEL 2
    public void DownHPb()
    {
		actualHP -= 20;
		RefreshHP(actualHP / MaxHP);
    }
    // DANO GUN ORI LEVEL 3
    public void DownHPc()
    {
		// Levels 3, 4 and 5 remove 27, 29 and 34.
		actualHP -= 27;
		RefreshHP(actualHP / MaxHP);
    }
    // DANO GUN ORI LEVEL 4
    public void DownHPd()
    {
		actualHP -= 29;
		RefreshHP(actualHP / MaxHP);
    }
    // DANO GUN ORI LEVEL 5
    public void DownHPe()
    {
		actualHP -= 34;
		RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        // A lethal hit schedules EnemyDefeat 0.1 s later and skips the damage sound; any other hit
        // plays soundDamage.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            Invoke("EnemyDefeat", 0.1f);
            return;
        }
        audioSource.clip = soundDamage;
        audioSource.Play();
    }
    
	/// <summary>
	/// Only stores the target ratio; the visible bar changes on the next EnemyHPController call.
	/// </summary>
	public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

	/// <summary>
	/// Moves the fill toward actualState by at most speed times the step and keeps actualHP within
	/// 0 to MaxHP. FixedUpdate calls it twice per step.
	/// </summary>
	private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }	
	
    public void EnemyDefeat()
    {
        // Destroy takes effect only at the end of the frame, so the spawns, rewards and counter
        // decrement below still run. Each defeat grants 50 experience and 80 score.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
		if(i == 2)
		{
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
		}
		if(DropRecovery == 1)
		{
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
		}
        PlayerScript.PlayerExp += (50);
        PlayerScript.Score += (80);
		StageTimeScript.NoEnemiesOnField --;
    }
	//CONFIGURACAO DO HP MAXIMO DO INIMIGO DE ACORDO COM O LEVEL DO PLAYER
	private void EnemyMaxHP()
	{
		// Only the exact levels 5, 10, 15, 20 and 25 are matched; any other level, such as 12,
		// falls to the else branch and gets 52.
		if (PlayerScript.PlayerLevel == 5)
		{
         MaxHP = 52;
	    }
		else if (PlayerScript.PlayerLevel == 10)
		{
			MaxHP = 57;
		}
		else if (PlayerScript.PlayerLevel == 15)
		{
			MaxHP = 62;
		}
		else if (PlayerScript.PlayerLevel == 20)
		{
			MaxHP = 67;
		}
		else if (PlayerScript.PlayerLevel == 25)
		{
			MaxHP = 72;
		}
		else
		{
            MaxHP = 52;
		}
	}
    private IEnumerator OutOfKnockBack()
    {
		// After a hit the other tags are ignored for 0.1 s and gatling hits for 0.3 s. Because the
		// flags belong to each instance, this applies to this enemy only.
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
	
    private IEnumerator ChangeColorEnemy()
    {
        // Flashes in two 0.1 s stages: first a tint with reduced blue, then white at about 0.71
        // alpha, then back to opaque white.
        Color test = new Color(1.0f, 1.0f, 0.6666666757f, 1f);
        spriteRenderer.color = test;
        yield return new WaitForSeconds(0.1f);
        Color test4 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = test4;
        yield return new WaitForSeconds(0.1f);
        Color original = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = original;
    }
	
    /// <summary>
    /// Draws four of the range fields as green circles in the scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
