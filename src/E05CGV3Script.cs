/*
 * Drives one enemy through Unity's lifecycle. Start sizes health from the player's level and fills
 * the health bar. Each physics step then positions the health canvas, chases the player, updates
 * the in-range flag and facing, and may start a timed two-shot volley. Trigger hits subtract
 * damage by tag, start knockback and flash coroutines, and schedule EnemyDefeat once health
 * reaches zero. The damage methods hand a target fraction to RefreshHP, and EnemyHPController
 * eases the bar toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that scales its health to the player's level, chases the player inside rangePersecution
/// and fires two projectiles half a second apart when in range. Each live instance keeps its own
/// state flags; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E05CGV3Script : MonoBehaviour {
    private Transform player;
    /// <summary>
    /// Rate per second for easing the bar's fill toward actualState. At a 0.02 s step this allows a
    /// change of 2, which is more than the whole 0 to 1 fill, so the bar catches up in one step.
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
    /// Chase speed in units per second. Start lowers it by 1 when
    /// GameStatusScript.EnemySpeedPurchased is 1, so 3.5 becomes 2.5.
    /// </summary>
    public float standardSpeed = 3.5f;
    public float closeSpeed;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// Read by EnemyDefeat, which drops an orb only while this is 2; RandomizeDrop coroutines cycle
    /// it.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance: a knockback or attack blocks chasing and attacking for
    /// that instance only until its coroutines clear them.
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
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        // EnemyMaxHP must run before actualHP is assigned, so that health starts at the
        // level-scaled maximum.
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
		// This fraction is 1 here. Passing the same value to RefreshHP makes the target equal the
		// fill, so EnemyHPController has nothing to animate at first.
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
        // Chasing pauses during the first 0.1 s of knockback, for the whole three-second attack
        // cycle, and while PlayerScript.ToEvent is nonzero. Because EnemyOnKnockBack is false on
        // this path, the step uses standardSpeed. At a 0.02 s fixed step and 3.5 units per second,
        // the enemy moves 0.07 units and never passes the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }
        if (playerPos <= rangeClose) {
            enemySpeed = closeSpeed;
        } else {
            enemySpeed = standardSpeed;
        }
        // A distance of 2 with no event gives true, and a distance of 3 gives false. The last
        // branch runs only when the first fails within rangeAttack, for example during an event.
        // Closer than rangeClose then clears the flag; between the two ranges the flag keeps its
        // old value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        } else if (playerPos > rangeAttack) {
            OnRange = false;
        } else if (playerPos < rangeClose) {
            OnRange = false;
        }
        
		// An x scale of 1 faces left and -1 mirrors the sprite, and the canvas x scale flips with
		// it. When the x positions are equal, facing stays as it was.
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
        // A new coroutine starts every physics step. Only those begun while i is 0 change it, and
        // these can overlap.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }
    void Attacking()
    {
        // Attack stays true until CanAttack clears it three seconds later, so a volley can start
        // at most once per three seconds.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil",0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s, matching the second shot. Attack clears 2.5 s after that, which
    /// lets chasing and Attacking resume.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Each stage yields before it writes i. For a coroutine begun on 0, i becomes 1 after one
    /// second, 2 after two and 0 after four. Overlapping coroutines can shift these times.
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
        // Gatling hits are gated by the 0.3 s EnemyKnockBack and put particles at the bullet. All
        // other tags are gated by the 0.1 s EnemyOnKnockBack and use PointImpact.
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
    /// At level 3 PLDamage is 6.5, so a 24 HP enemy drops to 17.5 and the bar target becomes about
    /// 0.73.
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
	/// Runs after every damage method. Defeat waits 0.1 s through Invoke by name; above zero
	/// health, the damage sound plays instead.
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
    /// Health is clamped to the 0 to MaxHP range only here, so a hit that overshoots zero has
    /// already passed its negative fraction to RefreshHP.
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
    /// Destroy takes effect at the end of the frame, so the particle, drop and reward lines after
    /// it still run and read this enemy's transforms.
    /// </summary>
    public void EnemyDefeat ()
	{
		Destroy (gameObject);
		Instantiate (EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 45;
    }
    /// <summary>
    /// Below level 25, PLDamage is 2 × level + 0.5 and MaxHP is 2 × (PLDamage + 0.5) + 10. Level 3
    /// gives 6.5 and 24, and level 24 gives 48.5 and 108. From level 25 the multiplier is 1, so
    /// level 25 gives 50.5 and 61.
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
    /// Each hit opens two windows: 0.1 s that blocks chasing and non-gatling hits, then 0.3 s in
    /// total that blocks gatling hits.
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
    /// Tints the sprite for 0.1 s, shows it at reduced alpha for 0.1 s, then sets opaque white.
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
