/*
 * Runs one slime enemy. On each physics step it measures the distance to the Player-tagged object,
 * chases the player within rangePersecution, turns to face them, eases its floating HP bar toward
 * the stored fraction, and fires a two-projectile volley when the player is within rangeAttack.
 * Trigger hits from tagged player shots subtract a fixed amount of damage, start short knockback
 * and flash coroutines, and pass control to CheckHP, which either plays the damage sound or
 * schedules EnemyDefeat by name. Start must run first, because it registers the enemy in
 * StageTimeScript.NoEnemiesOnField, scales MaxHP from PlayerScript.PlayerLevel and finds the
 * player. EnemyDefeat undoes that registration, grants experience and score, and may drop an orb
 * depending on the counter i that RandomizeDrop cycles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ESlimeBBV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    
    /// <summary>
    /// Shared by RandomizeDrop, which cycles it through 0, 1, 2 and back to 0, and by EnemyDefeat,
    /// which spawns the orb only when it reads 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat spawns DropRecoveryPrefab only when this equals exactly 1; nothing in this class
    /// assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// This is the inspector default, and EnemyMaxHP replaces it only at player levels 5, 10, 15,
    /// 20 and 25, so a slime spawned at level 12 keeps 7.
    /// </summary>
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7.0f; 
    public float rangeClose = 2.0f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// This holds the distance from the player to the rigidbody, not a position; it is recomputed
    /// every FixedUpdate and compared against the range fields.
    /// </summary>
    public float playerPos;
    
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance shares them; the other flags belong
    /// to each slime, and its Start resets them.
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

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction that RefreshHP sets and EnemyHPController eases the bar toward.
    /// </summary>
    private float actualState;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Bar easing rate in fill units per second; at 100, a full change of 1.0 closes in 0.01 s of
    /// game time.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;   

    [SerializeField] private Vector2 enemyPosition; 


    // Start is called before the first frame update
    void Start()
    {
        // The only decrement of this counter in this class is in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField++;
        // This is a global physics setting: it turns off contacts between layers 9 and 10 for
        // every object, not only this one, and it stays off after this slime is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must come before the next line so that actualHP starts at the level-scaled MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // If no object tagged Player exists when Start runs, reading .transform throws
        // NullReferenceException, and every later step reads player.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f; 

        // This overwrites the lines above, so the bar and actualState both start at 1 (actualHP
        // equals MaxHP) and the first EnemyHPController call has nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP); 
    }

    private void FixedUpdate()
    {
        
        // x is compared first, so the y branches decide the one-unit step only when both x values
        // are equal.
        if(player.position.x < transform.position.x){
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x){
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if(player.position.y < transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if(player.position.y > transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1) ;
        }
        else if(player.position.x == transform.position.x){
            enemyPosition = new Vector2(transform.position.x, transform.position.y) ;
        }
        else if(player.position.y == transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y) ;
        }
        


        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Speed is rebuilt each step, and this pair is the value the chase below reads; since the
        // chase also requires no knockback, any movement uses 3.
        if(EnemyOnKnockBack){
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 EnemyPos = new Vector2(player.position.x, player.position.y);
            // MoveTowards caps the step at enemySpeed * Time.deltaTime (the fixed step length
            // inside FixedUpdate) and never overshoots the player's position; chasing pauses while
            // Attack is true or while ToEvent is nonzero.
            Vector2 EnemyMovment = Vector2.MoveTowards(rb2D.position, EnemyPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(EnemyMovment);
        }
        // These later assignments overwrite one another; the value left at the end of the step
        // comes from the Attack check, and the next step resets it before moving.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }else{
            enemySpeed = 3;

        }
        if (Attack){
            enemySpeed = 0f;
        }
        if(!Attack){
            enemySpeed = 3f;
        }
        // Move is set true on every step, including during attacks and knockback.
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one world unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        // Inside rangeAttack with no event, the flag turns true, and beyond it the flag turns
        // false. The last branch runs only at exactly rangeAttack or inside it during an event;
        // with the defaults (1.5 below 2.0), it always clears the flag. For example, distance 1.2
        // with ToEvent 1 gives false.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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
        // The x scale is positive when the player is to the left and negated to mirror when the
        // player is to the right, and the canvas scale is mirrored with it. At equal x, neither
        // branch runs and the previous facing stays; the last slime to update sets faceLeft for
        // all.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(0.35f, 0.35f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-0.35f, 0.35f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        StartCoroutine(RandomizeDrop());
        int RandDrop = Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // CanAttack keeps Attack true for 3 s, so a volley starts at most once per 3 s no matter
        // how long the player stays in range.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            // The first projectile spawns now and the second 0.5 s later through Invoke by method
            // name, so renaming SpawnProjectil breaks it without any compile error.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack()); 
        }
        
    }
    void SpawnProjectil()
    {
        // Reads ProjectilSpawn's pose at firing time, so the second shot follows any movement or
        // flip made in the 0.5 s between shots.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Timeline from the start of the volley: CanMove returns to true at 0.5 s and Attack clears at
    /// 3.0 s; the chase in FixedUpdate checks Attack, not CanMove.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A run that finds i nonzero ends at once. A run that finds 0 sets i to 1 after 1 s, to 2
    /// after another 1 s, and back to 0 after 2 s more, a 4 s cycle in which i is 2 for the last 2
    /// s. FixedUpdate starts a run every step, so runs that all found 0 during that first second
    /// continue alongside one another and write i at staggered times.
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

    //Action when collide player or gun player
    void OnTriggerEnter2D(Collider2D col)
    {
        //colaider enemy with gatling gun bullet 
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Gatling hits are gated by EnemyKnockBack (0.3 s) instead of EnemyOnKnockBack (0.1
            // s), and their particles spawn at the bullet's own transform instead of PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage comes first so that CheckHP sees the new HP, then the knockback and flash
            // restart; every shot branch below follows the same order.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player blaster bullet 
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Each tag is checked on its own, and a collider has one tag, so one trigger entry
            // runs at most one branch; a hit within 0.1 s of the previous one is ignored.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player BlasterB bullet 
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player BlasterC bullet 
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player BlasterD bullet 
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player BlasterE bullet 
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player weapon gun bullet grenade
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider enemy with player weapon gun bullet Splash
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //colaider  enemy with player(basic attack)
        if (col.tag == "Player")
        {
            bool PLayeOnHG = PlayerScript.OnHG != 0;
        }
    }
    //down HP method amount of damage on hit blaster bullet
    public void DownHP()
    {
        // Damage per tag: Bullet and BulletGatlingun 19, Splash 20, BulletB and BulletC 22,
        // Grenade 25, BulletD 31, BulletE 33. At level 5 (MaxHP 32), one Bullet leaves 13 HP and a
        // bar target of 13/32 ≈ 0.41, and a second leaves -6 and triggers defeat; at the default
        // MaxHP of 7, any single hit is lethal.
        actualHP -= 19;  
        // HP is not clamped here; EnemyHPController clamps it to 0..MaxHP on the next FixedUpdate,
        // after this fraction is stored, so the stored target can fall below 0.
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit grenade bullet
    public void DownHPG()
    {
        actualHP -= 25;  
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit splash bullet
    public void DownHPS()
    {
        actualHP -= 20;  
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit blasterB bullet
    public void DownHPb()
    {
        actualHP -= 22;  
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit blasterC bullet
    public void DownHPc()
    {
        actualHP -= 22;  
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit blasterD bullet
    public void DownHPd()
    {
        actualHP -= 31;  
        RefreshHP(actualHP / MaxHP); 
    }
    //down HP method amount of damage on hit blasterE bullet
    public void DownHPe()
    {
        actualHP -= 33;  
        RefreshHP(actualHP / MaxHP); 
    }
    //conditional HP for death and sound damage
    public void CheckHP()
    {
        // Clears the static flag on every hit, for all instances of this class.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // EnemyDefeat is called by name after 0.1 s, so it must keep its name; the lethal hit
            // plays no damage sound.
            Invoke("EnemyDefeat", 0.1f);
        }else{
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    //return HP
    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target; the bar moves toward it in EnemyHPController.
        actualState = healthPercentage;
    }
    //controller HP
    void EnemyHPController()
    {
        // Called every FixedUpdate, MoveTowards moves the fill by at most speed * Time.deltaTime
        // per call without overshooting the target.
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run
        // during this call.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if RandomizeDrop's counter reads 2 at this exact moment.
        if (i == 2)
        {
             Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

         // Each slime grants 28 experience and 22 score through PlayerScript statics, and the
         // decrement below balances the increment in Start.
         PlayerScript.PlayerExp = PlayerScript.PlayerExp + 28;

         PlayerScript.Score = PlayerScript.Score + 22;

         StageTimeScript.NoEnemiesOnField-= 1;



    }
        //enemy MaxHP
    void EnemyMaxHP()
    {
        // Only exact level matches count, each as an independent check, and any other level keeps
        // the inspector MaxHP; level 20 gives 49, while level 21 keeps 7.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 32;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 38;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 43;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 49;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 57;
        }
    }
    /// <summary>
    /// One hit opens two windows: EnemyOnKnockBack lasts 0.1 s, which stops the chase and blocks
    /// most shot tags, and EnemyKnockBack lasts 0.3 s, which blocks gatling hits.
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
    //EnemyColor
    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite by lowering blue to 170/255, then sets full color at 180/255 alpha,
        // then opaque white, 0.1 s apart; every run ends by restoring plain white.
        spriteRenderer.color = new Color(1f, 1f, 170f/255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f/255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    void OnDrawGizmos()
    {
        // Draws editor-only circles for rangeVision, rangeClose, rangeAttack and rangePersecution;
        // rangeShoot is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
