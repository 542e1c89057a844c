/*
 * Drives a 2D enemy that chases the player, fires projectiles when near, takes damage from tagged
 * triggers, and dies with pickups and rewards. Start scales MaxHP from the player's level and
 * fills the health bar. Each physics step, FixedUpdate picks an animation direction and moves
 * toward the player when in pursuit range. It also updates the range flags, eases the health bar
 * toward the target stored by RefreshHP, and calls Attacking. A hit runs a DownHP variant and then
 * CheckHP, which schedules EnemyDefeat once HP reaches zero. Coroutines time the attack cooldown,
 * the knockback windows and the hit flash, while static PlayerScript fields carry level, event
 * state, experience and score.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E023KV3Script : MonoBehaviour
{

    // (VARIABLES) //

    public float MaxHP = 7f;
    /// <summary>
    /// Found by the "Player" tag in Start and read for every distance and direction in FixedUpdate,
    /// so such an object must exist before this enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Current health: damage methods subtract from it, and EnemyHPController clamps it back into
    /// 0..MaxHP on the next physics step.
    /// </summary>
    public float actualHP;

    /// <summary>
    /// Step size per second used by the pursuit MoveTowards; FixedUpdate rewrites it every step to
    /// 0 while Attack is true and 3 otherwise.
    /// </summary>
    public float enemySpeed = 3f;
    /// <summary>
    /// Overwritten every physics step with closeSpeed during knockback and with enemySpeed
    /// otherwise.
    /// </summary>
    public float enemyStandardSpeed;

    public float closeSpeed;

    /// <summary>
    /// Drop counter cycled by RandomizeDrop; EnemyDefeat spawns an orb only if it holds 2 at the
    /// moment of death.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;

    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them: defeat
    /// state set by one enemy is seen by all the others. Knockback and attack flags are per enemy.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// OnRange means the player is inside rangeAttack; Attack stays true for 3 s per volley, and
    /// CanMove is false for the first 0.5 s of it.
    /// </summary>
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s after a hit and blocks pursuit and most hit types;
    /// EnemyKnockBack lasts 0.3 s and gates only gatling bullets.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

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

    private Transform colPos;

    /// <summary>
    /// PLD mirrors the player level; PLDamage = 2·level + 0.5 is the damage of a basic hit, e.g.
    /// level 3 gives 6.5.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Fill change per second; at a 0.02 s physics step the bar may move up to 2, more than its
    /// whole 0..1 range, so it reaches the target in one step.
    /// </summary>
    private float speed = 100f;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // (PRIVATE VARIABLES) //

    [SerializeField]
    private Vector2 enemyPosition;
		
		/// <summary>
		/// EnemyMaxHP must run before actualHP = MaxHP so the enemy starts at full, level-scaled
		/// health.
		/// </summary>
		void Start(){
			
			// (ENEMY INITIAL SPEED) //

				if(GameStatusScript.EnemySpeedPurchased == 1){
					
					enemyStandardSpeed = enemyStandardSpeed -1;
					
				}else{
					
					enemyStandardSpeed = enemyStandardSpeed - 0;
					
				}
				
			// (COLLISION LAYERS) //

        Physics2D.IgnoreLayerCollision(9, 10);

			// (ENEMY MAX HP) //
				
			EnemyMaxHP();
    
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

			// (FLAGS) //

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

			// (PLAYER) //

        player = GameObject.FindGameObjectWithTag("Player").transform;

			// (ENEMY HP INITIAL) //
			
			actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1.0f;
        // actualHP equals MaxHP here, so the bar starts full and RefreshHP sets the same target,
        // leaving nothing to animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP (actualHP / MaxHP);
    }

    // (ENEMY SCRIPT) //

    void FixedUpdate()
    {
        // (ENEMY MOVEMENT) //
			
        if (player.position.x < transform.position.x) 
		  { 
				// One unit toward the player, with horizontal taking precedence; vertical is used
				// only when the x positions are exactly equal. For example, player (5,2) and enemy
				// (3,0) give (4,0), so MoveRight plays.
				enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
				
		  }else if (player.position.x > transform.position.x){
				
				enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
			
		  }else if (player.position.y < transform.position.y){
			  
				enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
			  
		  }else if (player.position.y > transform.position.y){
			  
				enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
			  
		  }else if (player.position.x == transform.position.x){
			  
				enemyPosition = new Vector2(transform.position.x, transform.position.y);
			  
		  }else if (player.position.y == transform.position.y){
			  
				enemyPosition = new Vector2(transform.position.x, transform.position.y);
			  
		  }

			// (ENEMIES MOVEMENTS) //
			
				if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0){
					
						// Only one direction bool is set true; while PlayerScript.ToEvent is
						// non-zero no branch runs and the previous direction stays.
						animator.SetBool("MoveLeft", true);
						animator.SetBool("MoveRight", false);
						animator.SetBool("MoveUp", false);
						animator.SetBool("MoveDown", false);

				}else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0){

						animator.SetBool("MoveRight", true);
						animator.SetBool("MoveLeft", false);
						animator.SetBool("MoveUp", false);
						animator.SetBool("MoveDown", false);

				}else if(enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0){

						animator.SetBool("MoveDown", true);
						animator.SetBool("MoveUp", false);
						animator.SetBool("MoveRight", false);
						animator.SetBool("MoveLeft", false);

			}else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0){

						animator.SetBool("MoveUp", true);
						animator.SetBool("MoveDown", false);
						animator.SetBool("MoveRight", false);
						animator.SetBool("MoveLeft", false);

				}

        playerPos = Vector2.Distance(player.position, rb2D.position);

			// (ENEMY INITIAL SPEED) //

				if(EnemyOnKnockBack == true){
					
					// During knockback the standard speed becomes closeSpeed; it returns to
					// enemySpeed as soon as the flag clears.
					enemyStandardSpeed = closeSpeed;
					
				}else if(EnemyOnKnockBack == false){
					
					enemyStandardSpeed = enemySpeed;
					
				}

        playerPos = Vector2.Distance(player.position, rb2D.position);

			// (PERSECUTION) //

				if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
				{

					// This local shadows the float field inside the block. The step is capped at
					// enemySpeed·deltaTime, e.g. 3 × 0.02 = 0.06 units, using the speed left by
					// the previous step.
					Vector2 playerPos = new Vector2(player.position.x, player.position.y);
					Vector2 MoveTowards = Vector2.MoveTowards (rb2D.position, playerPos, enemySpeed * Time.deltaTime);
					

					rb2D.MovePosition(MoveTowards);
				}

			// (PERSECUTION OR ATTACK) //
				
				if (playerPos < rangeClose){
					
					// The Attack checks below run after this one and overwrite it, so the speed
					// that persists is 0 during an attack and 3 otherwise.
					enemySpeed = 0;
					
				}else{
					
					enemySpeed = 3f;
					
				}

				if(Attack == true){

					enemySpeed = 0f;
					
				}

        		if(Attack == false){

					enemySpeed = 3f;
					
				}

			// (WALK ANIMATION - END) //
				
				animator.SetBool("Move", true);
    
			// (ENEMY SETS HP) //
				
				EnemyMaxHPtext.text = MaxHP.ToString();
				EnemyHPController();

			// (CANVAS POSITION) //
				
				CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
			
			// (ATTACK OF RANGE - END) //
				
				if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
					
					// With rangeAttack 1.5 and rangeClose 2, a distance of 1.2 during an event
					// skips the first branch and reaches the third, setting false. Between the two
					// ranges during an event, OnRange keeps its value.
					OnRange = true;
					
				}else if(playerPos > rangeAttack){
					
					OnRange = false;
					
				}else if(playerPos < rangeClose){
					
					OnRange = false;
					
				}

      		// (IF PLAYER GO TO LEFT) //
				
				if (player.position.x < transform.position.x) 
				{ 
					// Positive x scale while the player is to the left and mirrored when to the
					// right; equal x leaves scale and faceLeft unchanged. Since faceLeft is
					// static, it holds whichever enemy set it last.
					transform.localScale = new Vector3(1f, 1f, 1f);
					faceLeft = true;
					CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
					

				}else if (player.position.x > transform.position.x){

					transform.localScale = new Vector3(-1f, 1f, 1f);
					faceLeft = false;
					CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);

				}

				Attacking();

				StartCoroutine(RandomizeDrop());
				
				Random.Range(0, RandomDrop.Length);
			
    }

    // (ENEMY ATTACK) //

    void Attacking()
    {

		// A volley fires one projectile now and a second 0.5 s later through Invoke. Attack stays
		// true for 3 s in total, so no new volley can start sooner.
		if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
	        {

            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }

    }

    // (INSTANCE PROJECTIL) //

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    // (CAN ATTACK) //

    private IEnumerator CanAttack() 
    { 
    
        // CanMove returns together with the second shot; Attack clears after 0.5 + 2.5 = 3 s.
        yield return new WaitForSeconds(0.5f); 
	 	
		CanMove = true; 
	 	
		yield return new WaitForSeconds(2.5f); 
	 	
		Attack = false;
    
    }

    // (RANDOMIZE DROP) //

    private IEnumerator RandomizeDrop() 
    { 
        // Advances i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more.
        // A coroutine started while i is not 0 ends at once.
        if(i == 0){
        
        yield return new WaitForSeconds(1); 
        
        i = 1;
        
        if(i == 1){
            yield return new WaitForSeconds(1);
            
            i = 2;
            
            if(i == 2){
                yield return new WaitForSeconds(2); 
                
                i = 0;
            }
            
        }
        
        }
    }

    // (SE DETECTAN COLISIONES) //

    void OnTriggerEnter2D(Collider2D col)
    {
		
		// (DAMAGE GATLINGUN) //
		
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {

            // Gatling hits spawn particles at the bullet itself and are gated by the 0.3 s
            // EnemyKnockBack, whereas the other tags below use the 0.1 s EnemyOnKnockBack window.
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE BULLET A) //
		
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {

            // Other hit types spawn particles at the fixed PointImpact point. Each branch restarts
            // the knockback and flash coroutines.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE BULLET B) //

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
			// (DAMAGE BULLET C) //

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE BULLET D) //

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE BULLET E) //

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE GRENADE) //
		
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
		// (DAMAGE SPLASH) //
		
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());

        }
		
    }

    // (ENEMY ON HIT) //

    public void DownHP()
    {

        // Basic hit; the ratio passed to RefreshHP can be negative when the hit overshoots,
        // because clamping happens later in EnemyHPController.
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);

    }
	
		public void DownHPG()
		{

			// Grenade and splash deal flat damage (12 and 9) regardless of player level.
			actualHP -= 12f;

			RefreshHP(actualHP / MaxHP);

		}
	
		public void DownHPS()
		{

			actualHP -= 9f;

			RefreshHP(actualHP / MaxHP);

		}
	
	// (HIT WITH GREENBALL) //
	
    public void DownHPb()
    {

        // Coloured balls add a flat bonus to PLDamage: +3, +2, +3 and +6; at level 3 a purple ball
        // deals 6.5 + 6 = 12.5.
        actualHP -= PLDamage + 3;

        RefreshHP(actualHP / MaxHP);

    }
	
	// (HIT WITH BLUEBALL) //
	
    public void DownHPc()
    {

        actualHP -= PLDamage + 2;

        RefreshHP(actualHP / MaxHP);

    }
	
	// (HIT WITH CYANBALL) //
	
    public void DownHPd()
    {

        actualHP -= PLDamage + 3;

        RefreshHP(actualHP / MaxHP);

    }
	
	// (HIT WITH PURPLEBALL) //
	
    public void DownHPe()
    {

        actualHP -= PLDamage + 6;

        RefreshHP(actualHP / MaxHP);

    }

    // (ENEMY MAX HP) //

    private void EnemyMaxHP()
    {
				
			// Levels not matched below, such as 6–9 or above 25, keep the MaxHP already set (7
			// unless changed in the Inspector).
			PLD = PlayerScript.PlayerLevel; //PlayerLevel
        PLDamage = PLD * 2 + 1 - 0.5f; //PlayerDamage

				if (PlayerScript.PlayerLevel < 5)
        {
            // (PLDamage + 0.5)·3 + 1 leaves 2.5 HP after three basic hits at any level, so the
            // fourth kills; level 3 gives 22, and 22 − 19.5 = 2.5.
            MaxHP = ((PLDamage + 0.5f) * 3) + 1; //MaxHP To Kill

        }
		  if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1; //MaxHP To Kill

        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;

        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;

        }
        if (PlayerScript.PlayerLevel == 20)
        {
            // At level 20, PLDamage is 40.5 and MaxHP is 83, so two basic hits leave 2 HP; at
            // level 25 it is 52, and one hit leaves 1.5.
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;

        }
		  if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 1;

        }

    }

    // (CHECK HP) //

    public void CheckHP()
    {

        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Defeat is delayed 0.1 s; otherwise a surviving hit plays the damage sound.
            Invoke("EnemyDefeat",0.1f);

        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }


    }

    // (REFRESH HP) //

    public void RefreshHP(float healthPercentage)
    {

        // Only stores the target fraction; EnemyHPController eases the bar toward it each physics
        // step.
        actualState = healthPercentage;

    }

    // (CONTROLLER HP) //

    void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {

            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        }

        // Clamps after damage has already passed its unclamped ratio to RefreshHP, so the clamp
        // only affects later hits.
        if (actualHP >= MaxHP)
        {

            actualHP = MaxHP;

        }

        if (actualHP < 0)
        {

            actualHP = 0;

        }

    }

    // (ENEMY DEFEATED) //

    public void EnemyDefeat()
    {

        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Spawns a recovery pickup only when DropRecovery equals 1.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }

        // Rewards go to static PlayerScript totals: 15 experience and 12 score per defeat.
        PlayerScript.PlayerExp += 15f;
        PlayerScript.Score += 12f;
        
    }

    // (OUT OF KNOCKBACK) //

    private IEnumerator OutOfKnockBack()
    {

        // The two flags end at different times: EnemyOnKnockBack after 0.1 s, EnemyKnockBack after
        // 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;

    }

    // (COLOR) //

    private IEnumerator ChangeColorEnemy()
    {

        // The flash tints the sprite, then sets about 70% opacity, then restores opaque white,
        // each stage lasting 0.1 s.
        Color FColor = new Color(1f, 1f, 0.6666667f, 1f);

        spriteRenderer.color = FColor;

        yield return new WaitForSeconds(0.1f);

        Color FsColor = new Color(1f, 1f, 1f, 0.7058824f);

        spriteRenderer.color = FsColor;

        yield return new WaitForSeconds(0.1f);

        Color FsColor1 = new Color(1f, 1f, 1f, 1f);

        spriteRenderer.color = FsColor1;

    }

    // (GIVE A SEE RANGE) //

    private void OnDrawGizmos()
    {

        // Draws the vision, close, attack and pursuit radii around the enemy in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
}
