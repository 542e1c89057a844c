/*
 * Drives one ranged enemy per instance. Start sizes its health from PlayerScript.PlayerLevel, then
 * each FixedUpdate measures the distance to the Player-tagged object, chases it, sets OnRange,
 * turns to face it and calls Attacking, which fires one projectile at once and a second 0.5 s
 * later, then blocks further volleys for 3 s. Trigger contacts pick a damage method by the
 * collider's tag, after which CheckHP either plays the damage sound or schedules EnemyDefeat,
 * which destroys the object, spawns drops and adds rewards. Health reaches the bar in two steps:
 * the DownHP methods store a ratio through RefreshHP, and EnemyHPController moves the bar's fill
 * toward it on the next physics step. Chasing and attacking both stop while PlayerScript.ToEvent
 * is nonzero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that chases the player inside rangePersecution, fires two shots per attack, flashes
/// and pauses on hits, and on defeat grants 35 experience and 45 score. Its state flags are per
/// instance, except the static faceLeft and enemyDefeated.
/// </summary>
public class E05CEV3Script : MonoBehaviour
{
    /// <summary>
    /// Found once in Start by the Player tag; every distance, chase target and facing test in
    /// FixedUpdate reads it.
    /// </summary>
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    public float enemySpeed;
    public float closeSpeed;
    
    //Drop Values
    int i;
    /// <summary>
    /// EnemyDefeat compares this with 1: only that exact value spawns DropRecoveryPrefab, and any
    /// other value drops nothing.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop; //0, 1, 2 //

    //Enemy States Distance
    public float standardSpeed = 3.5f;
    
    /// <summary>
    /// Read only by OnDrawGizmos; the movement and attack tests use rangePersecution, rangeAttack
    /// and rangeClose instead.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    
    //Ranges & Points //
    public float rangeAttack = 2.5f; // seek if bullets //
    /// <summary>
    /// With the defaults the enemy starts closing in at 5 units and can start a volley once under
    /// 2.5.
    /// </summary>
    public float rangePersecution = 5f; // seek // 
    float inicialSpeed = 2f;
    /// <summary>
    /// Rate per second at which EnemyHPController moves the bar's fill; at 100, any physics step of
    /// 0.01 s or longer covers the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100f;
    //-----------------//
    public float playerPos;
    
    
    //------------------//
    public static bool faceLeft;
    /// <summary>
    /// Per instance like the knockback flags below, so a hit or attack on one instance of this class
    /// changes these values only for that instance.
    /// </summary>
    public bool OnRange; // on range shoot//
    public bool Attack;
    /// <summary>
    /// Static, so shared by every instance; Start and CheckHP only ever set it to false in this
    /// class.
    /// </summary>
    public static bool enemyDefeated; //if enemy is defeated //
    /// <summary>
    /// Set for the first 0.1 s after a hit by OutOfKnockBack; while true, the enemy does not chase
    /// and every tag except BulletGatlingun is ignored.
    /// </summary>
    public bool EnemyOnKnockBack; //Activates knockback and change enemy //
    /// <summary>
    /// Stays set for 0.3 s after a hit; only the BulletGatlingun branch checks it, so gatling hits
    /// land at most once per 0.3 s while other tags can land again after 0.1 s.
    /// </summary>
    public bool EnemyKnockBack; // Determines if enemy Can on Knockback //
    public bool CanMove;
    
    //------------------//

    //Particles & ObjIndependent //

    public Transform EnDefPartic; // enemy defeated position particles //
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; //Prefab Particles //
    public GameObject HitParticlesPrefab; // Prefab getting hit or crash particles//
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    // Sound management // 
    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// Holds the last gatling collider's transform so its hit particles appear where that bullet
    /// touched instead of at PointImpact.
    /// </summary>
    Transform colPos;

    // Alter Damage //
    public float PLD;
    /// <summary>
    /// Set in EnemyMaxHP as 2 times the player level plus 0.5; the DownHP methods subtract it, plus
    /// a per-tag bonus, from actualHP.
    /// </summary>
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio, written by RefreshHP and approached by EnemyHPController; it is 1 at full
    /// health and can fall below 0 on an overkill hit.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    /// <summary>
    /// Moved to 1 unit above CanvasPos and mirrored along with the enemy in each FixedUpdate.
    /// </summary>
    public GameObject CanvasE;
    /// <summary>
    /// EnemyMaxHP has to run before actualHP is set and before the bar ratio is taken, since both
    /// read MaxHP.
    /// </summary>
    void Start(){
        // When the speed purchase flag is 1, this enemy chases 1 unit per second slower, for
        // example 3.5 becomes 2.5, applied once per spawn.
        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            standardSpeed--;
        }
        else
        {
            standardSpeed -= 0;
        }
        
        // IgnoreLayerCollision changes the global physics settings rather than this object, so it
        // affects every object on these two layers.
        Physics2D.IgnoreLayerCollision(9, 10, true); //All "Enemy" objects will pass through player bullet //
        
        PLD = PlayerScript.PlayerLevel;
        
        //-------------------------------//
        EnemyMaxHP();
        actualHP = MaxHP;
        //-//
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // The field is static, so each new instance clears it for the whole class.
        enemyDefeated = false; 
        
        EnemyOnKnockBack = false; // Un-Knockback At begining And knockback is Only if get hit //
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;
        
        // FindGameObjectWithTag returns null when no object carries the tag, so a scene without a
        // Player fails here with a NullReferenceException.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        // actualHP equals MaxHP at this point, so the bar starts full, and RefreshHP stores the
        // same ratio of 1 as the target so the bar does not move on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        
        RefreshHP((actualHP / MaxHP));
        
    }
    /// <summary>
    /// Order matters: the distance is measured before the chase and range tests, and OnRange is
    /// decided before Attacking reads it in the same step.
    /// </summary>
    void FixedUpdate(){
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        
        EnemyHPController(); //Life activated AND ON START //
        
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        //----------------------------//
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //-----------------------------//
        if(EnemyOnKnockBack == true){ 
            enemySpeed = closeSpeed;
        }else if(EnemyOnKnockBack == false){
            enemySpeed = standardSpeed;
        }
        // Chases only while all four hold: within rangePersecution, outside the 0.1 s knockback
        // window, no volley cooling down, and no player event. MoveTowards caps each step at
        // enemySpeed times the step time and never overshoots the player's position.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0){
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);            
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if(playerPos <= rangeClose){
            enemySpeed = closeSpeed; // Changes Speed when get closer //
        }else{
            enemySpeed = standardSpeed;
        }
        
        // Closer than rangeAttack with no event sets OnRange, farther than rangeAttack clears it,
        // otherwise it is cleared only when closer than rangeClose. With default ranges, at
        // exactly 2.5, or between 1 and 2.5 during an event, OnRange keeps its last value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true;
        }else if(playerPos > rangeAttack){
            OnRange = false;
        }else if(playerPos < rangeClose){ //To close
            OnRange = false;
        }

        // The x scale is 1 with the player to the left and -1 with it to the right, and the health
        // canvas takes the same sign at size 0.2; equal x positions leave both unchanged. faceLeft
        // is static, so it holds whichever instance ran this last.
        if(player.position.x < transform.position.x){
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }else if(player.position.x > transform.position.x){
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        
        Attacking();
        // A new RandomizeDrop run starts each physics step; runs that start while i is nonzero end
        // at once, so i keeps cycling through 0, 1 and 2, and EnemyDefeat reads wherever that
        // cycle is.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length); // Range drop//

        
    }
    /// <summary>
    /// Setting Attack first stops later steps from starting another volley until CanAttack clears
    /// it; the second shot is queued by name through Invoke.
    /// </summary>
    void Attacking(){
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    /// <summary>
    /// Invoked by its name string from Attacking, so renaming it without changing that string stops
    /// the second shot.
    /// </summary>
    void SpawnProjectil(){
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Releases CanMove after 0.5 s and Attack after 3 s in all, so the chase and the next volley
    /// resume 3 s after a volley begins.
    /// </summary>
    IEnumerator CanAttack(){
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more, a 4 s
    /// cycle in which i is 2 for the last half; a run that starts with i nonzero does nothing.
    /// </summary>
    IEnumerator RandomizeDrop(){
        if(i == 0){
            yield return new WaitForSeconds(1);
            i = 1;
            if(i == 1){
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2){
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Each branch tests one tag and a collider has a single tag, so one contact applies at most
    /// one damage method. Inside a branch the damage comes first so CheckHP reads the new health,
    /// then the knockback and flash coroutines start.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col){ // If get hit those bullets (as child //
        // Gatling hits put their particles at the bullet's own transform and are gated by the
        // longer 0.3 s flag, unlike the other tags.
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            
            DownHP();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHP();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPb();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPc();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPd();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPe();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Grenade and Splash deal fixed amounts that do not scale with the player level.
        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPG();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPS();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Player")
            {
                var pd = PlayerScript.OnHG; 

            }
        
    }
    /// <summary>
    /// At player level 3, PLDamage is 6.5, so a 24 HP enemy drops to 17.5 and the stored ratio
    /// becomes about 0.73.
    /// </summary>
    public void DownHP(){
        actualHP -= PLDamage;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPG(){
        actualHP -= 25;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPS(){
        actualHP -= 15;
        RefreshHP((actualHP / MaxHP));
    }
    /// <summary>
    /// Tags B to E add a flat bonus to PLDamage of 3, 2, 3 and 7; at level 3 a BulletE hit removes
    /// 13.5.
    /// </summary>
    public void DownHPb(){
        actualHP -= PLDamage + 3;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPc(){
        actualHP -= PLDamage + 2;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPd(){
        actualHP -= PLDamage + 3;
        RefreshHP((actualHP / MaxHP));
    }public void DownHPe(){
        actualHP -= PLDamage + 7;
        RefreshHP((actualHP / MaxHP));
    }


    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later by name; above zero, only the damage clip
    /// plays. Health can be negative here because clamping happens later in EnemyHPController.
    /// </summary>
    public void CheckHP(){
        enemyDefeated = false;
        if(actualHP <= 0){
            Invoke("EnemyDefeat", 0.1f);
        }else if(actualHP > 0){ //Enemy Sound Damage!!
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only records the target; the bar itself changes in EnemyHPController on the next physics
    /// step.
    /// </summary>
    public void RefreshHP(float healthPercentage){
        actualState = healthPercentage;
    }
    /// <summary>
    /// The fill moves only when it differs from the target. actualHP is clamped into 0 to MaxHP
    /// here, after any damage has already been turned into a ratio.
    /// </summary>
    void EnemyHPController(){
        
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if(actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if(actualHP < 0){
            actualHP = 0;
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run and can read this object's spawn points. The orb appears only if the drop cycle's
    /// i is 2 at this moment.
    /// </summary>
    public void EnemyDefeat(){
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            
        }
        if(DropRecovery == 1){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 45;
    }
    /// <summary>
    /// For every level below 25, PLDamage is 2 times level plus 0.5 and MaxHP is 4 times level plus
    /// 12; from 25 up, MaxHP is PLDamage plus 10.5. Level 3 gives 6.5 and 24, level 24 gives 108,
    /// and level 25 gives PLDamage 50.5 and MaxHP 61.
    /// </summary>
    void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if(PlayerScript.PlayerLevel < 5){
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        } 
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if(PlayerScript.PlayerLevel >= 25){
            MaxHP = ((PLDamage + 0.5f) * 1) + 10;
        }
    }
    /// <summary>
    /// Raises both flags on a hit, clears the short one after 0.1 s and the long one 0.2 s later.
    /// </summary>
    IEnumerator OutOfKnockBack(){
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

   /// <summary>
   /// Tints the sprite for 0.1 s, shows a translucent white for 0.1 s, then ends on opaque white,
   /// so any colour set elsewhere is replaced after each hit.
   /// </summary>
   IEnumerator ChangeColorEnemy(){
        Color yellow = new Color(1, 1, 0.6666667f, 1);//FFFFAA
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);
        Color white = new Color(1, 1, 1, 0.7058824f);//FFFFFFB4
        spriteRenderer.color = white;
        yield return new WaitForSeconds(0.1f);
        Color FFFFFF = new Color(1, 1, 1, 1);
        spriteRenderer.color = FFFFFF;
   }
   /// <summary>
   /// Draws the vision, close, attack and chase radii as circles around the enemy while editing.
   /// </summary>
   private void OnDrawGizmos(){ //Inspector View 
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }   
} 
