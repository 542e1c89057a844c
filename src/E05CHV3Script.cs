/*
 * Runs a single enemy. Start scales maximum health to the player's level and sets the health bar
 * full. FixedUpdate then moves the health canvas, follows the player, decides whether it is in
 * attack range, turns to face the player and may fire a two-shot volley. Tagged trigger hits lower
 * health, call CheckHP, and start knockback and flash coroutines; at zero health, EnemyDefeat runs
 * 0.1 s later. The bar follows a target fraction that RefreshHP stores and EnemyHPController
 * approaches each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that scales its health to the player's level, chases the player inside rangePersecution
/// and fires two projectiles half a second apart when in range. faceLeft and enemyDefeated are
/// static, so every live instance of this class shares them; the other flags are per enemy.
/// </summary>
public class E05CHV3Script : MonoBehaviour {
    private Transform player;
    /// <summary>
    /// Bar easing rate per second. With a 0.02 s step it covers 2 fill units, more than the full 0
    /// to 1 span, so any change shows within one step.
    /// </summary>
    private float speed = 100f;
    private float inicialSpeed = 2f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    public float enemySpeed;
    /// <summary>
    /// Start subtracts 1 from this when GameStatusScript.EnemySpeedPurchased equals 1, giving 2.5
    /// units per second.
    /// </summary>
    public float standardSpeed = 3.5f;
    public float closeSpeed;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// Cycled 0, 1, 2, 0 by RandomizeDrop coroutines; an orb drops at defeat only when it holds 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance: a knockback or attack blocks chasing and attacking for
    /// that enemy only, until its coroutines clear them.
    /// </summary>
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public static bool enemyDefeated;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1) {
			standardSpeed -= 1;
		} else {
			standardSpeed -= 0;
		}
        // This layer rule is global to Physics2D and stays in force after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10);
        // MaxHP has to exist before actualHP is copied from it on the next lines.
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
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		EnemyHPBarr.fillAmount = 1;
		// Fill and target both become 1, so the bar shows full health without any easing.
		EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack) {
            enemySpeed = closeSpeed;
        } else if (!EnemyOnKnockBack) {
            enemySpeed = standardSpeed;
        }
        // Movement stops while PlayerScript.ToEvent is nonzero, during the first 0.1 s of
        // knockback, and while Attack holds for three seconds. On this path EnemyOnKnockBack is
        // false, so the speed is standardSpeed. MoveTowards caps the step at the target, so the
        // enemy does not overshoot the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }
        // Whatever is set here stays in enemySpeed only until the knockback check at the top of
        // the next step replaces it.
        if (playerPos <= rangeClose) {
            enemySpeed = closeSpeed;
        } else {
            enemySpeed = standardSpeed;
        }
        // With no event, a distance under 2.5 sets the flag and over 2.5 clears it. If an event is
        // running, the flag clears only closer than rangeClose and otherwise stays unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        } else if (playerPos > rangeAttack) {
            OnRange = false;
        } else if (playerPos < rangeClose) {
            OnRange = false;
        }
        
		// The sign of the x scale picks the facing, and the canvas flips with it. With equal x
		// positions, neither branch runs.
		if (player.position.x < transform.position.x) {
			transform.localScale = new Vector3(1f,1f,1f);
			faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
		} else if (player.position.x > transform.position.x) {
			transform.localScale = new Vector3(-1f,1f,1f);
			faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
		}
        
        Attacking();
        // Each physics step adds another coroutine; the ones begun while i is 0 drive the cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }
    void Attacking()
    {
        // The three-second Attack hold set here limits volleys to one per three seconds.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot is spawned by method name 0.5 s later, from ProjectilSpawn's pose at
            // that moment.
            Invoke("SpawnProjectil",0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Clears CanMove after 0.5 s, then clears Attack at three seconds, which re-arms the volley.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// For a coroutine begun at 0, i reads 1 after one second, 2 after two and 0 after four.
    /// Concurrent coroutines may shift those moments.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits use the longer 0.3 s EnemyKnockBack gate and spawn particles at the bullet.
        // Every other tag uses the 0.1 s gate and PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
		{
			colPos = col.transform;
			Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
			DownHP();
			CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "Splash" && !EnemyOnKnockBack)
		{
			Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
		}
        if (col.tag == "Player") {
            if(PlayerScript.OnHG != 0){
            }
        }
    }
    /// <summary>
    /// Takes PLDamage off health. At level 3 that is 6.5, so four such hits defeat a 24 HP enemy.
    /// </summary>
    public void DownHP()
	{
		actualHP -= PLDamage;
		RefreshHP(actualHP / MaxHP);
	}
    public void DownHPG()
	{
		actualHP -= 25;
		RefreshHP(actualHP / MaxHP);
	}
    public void DownHPS()
	{
		actualHP -= 15;
		RefreshHP(actualHP / MaxHP);
	}
    /// <summary>
    /// At level 3 the B, C, D and E variants take 9.5, 8.5, 9.5 and 13.5; Grenade and Splash ignore
    /// the level.
    /// </summary>
    public void DownHPb()
	{
		actualHP -= PLDamage + 3;
		RefreshHP(actualHP / MaxHP);
	}
    public void DownHPc()
	{
		actualHP -= PLDamage + 2;
		RefreshHP(actualHP / MaxHP);
	}
    public void DownHPd()
	{
		actualHP -= PLDamage + 3;
		RefreshHP(actualHP / MaxHP);
	}
    public void DownHPe()
	{
		actualHP -= PLDamage + 7;
		RefreshHP(actualHP / MaxHP);
	}

	/// <summary>
	/// Above zero health, the damage clip plays; at or below zero, EnemyDefeat is scheduled by name
	/// after 0.1 s.
	/// </summary>
	public void CheckHP ()
	{
		enemyDefeated = false;
		
		if (actualHP <= 0) {
			Invoke("EnemyDefeat", 0.1f);
		} else {
			audioSource.clip = soundDamage;
            audioSource.Play();
		}
	}
    public void RefreshHP (float healthPercentage)
	{
		actualState = healthPercentage;
	}
    /// <summary>
    /// Runs before movement each step. It clamps health after hits have already reported their raw
    /// fraction.
    /// </summary>
    private void EnemyHPController ()
	{
		if (EnemyHPBarr.fillAmount != actualState)
		{
			EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
		}
		if (actualHP >= MaxHP) {
			actualHP = MaxHP;
		}
		if (actualHP < 0) {
			actualHP = 0;
		}
	}
    /// <summary>
    /// The object is removed at the end of the frame, so the code after Destroy still spawns drops
    /// and adds 35 experience and 45 score.
    /// </summary>
    public void EnemyDefeat ()
	{
		Destroy (gameObject);
		Instantiate (EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // DropRecovery is not written in this class, so the recovery item depends on the value set
        // on the component.
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 45;
    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5. Below level 25, MaxHP is 2 × (PLDamage + 0.5) + 10, so level 24
    /// gives 108. Level 25 uses a multiplier of 1 and gives 61.
    /// </summary>
    void EnemyMaxHP()
	{
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;
		if (PlayerScript.PlayerLevel < 5) {
			MaxHP = ((PLDamage + 0.5f) *2) + 10;
			
		} 
		if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) {
			MaxHP = ((PLDamage + 0.5f) *2) + 10;
			
		}
		if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) {
			MaxHP = ((PLDamage + 0.5f) *2) + 10;
			
		}
		if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {
			MaxHP = ((PLDamage + 0.5f) *2) + 10;
			
		}
		if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) {
			MaxHP = ((PLDamage + 0.5f) *2) + 10;			
		}
		if (PlayerScript.PlayerLevel >= 25) {
			MaxHP = ((PLDamage + 0.5f) *1) + 10;			
		}
	}
    /// <summary>
    /// Sets both flags, clears EnemyOnKnockBack after 0.1 s, and clears EnemyKnockBack 0.2 s after
    /// that.
    /// </summary>
    IEnumerator OutOfKnockBack()
	{
		EnemyOnKnockBack = true;
		EnemyKnockBack = true;
		yield return new WaitForSeconds(0.1f);
		EnemyOnKnockBack = false;
		yield return new WaitForSeconds(0.2f);
		EnemyKnockBack = false;
	}
    /// <summary>
    /// The flash ends by setting opaque white, which replaces any other sprite color.
    /// </summary>
    IEnumerator ChangeColorEnemy()
	{
		//---flash---
		Color headflashColor = new Color(1f, 1f, 0.666666686f, 1f);
		spriteRenderer.color = headflashColor;
		yield return new WaitForSeconds(0.1f);
		Color headOriginalColor = new Color(1f, 1f, 1f, 0.7058824f);
		spriteRenderer.color = headOriginalColor;
		yield return new WaitForSeconds(0.1f);
		Color headOrColor = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = headOrColor;
	}
    void OnDrawGizmos()
	{
		//Display the enemy's ranges
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, rangeVision);
		Gizmos.DrawWireSphere(transform.position, rangeClose);
		Gizmos.DrawWireSphere(transform.position, rangeAttack);
		Gizmos.DrawWireSphere(transform.position, rangePersecution);
	}
}
