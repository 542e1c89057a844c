/*
 * Controls one ranged enemy per instance: it chases the Player-tagged object inside
 * rangePersecution, fires a two-shot volley when close enough, takes tag-based damage from trigger
 * contacts and on death spawns particles and drops and raises the player's experience and score.
 * Start fixes MaxHP from the player level and fills the health bar, and FixedUpdate then runs
 * distance, chase, range, facing and attack checks in that order. Damage passes through a DownHP
 * method, then CheckHP, then the knockback and flash coroutines, while the bar follows a stored
 * ratio. A nonzero PlayerScript.ToEvent halts both chasing and new volleys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E05CFV3Script : MonoBehaviour
{
    /// <summary>
    /// Looked up by tag in Start and read each physics step for distance, chase target and facing.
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
    /// Only the exact value 1 makes EnemyDefeat spawn DropRecoveryPrefab.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop; //0, 1, 2 //

    //Enemy States Distance
    public float standardSpeed = 3.5f;
    
    /// <summary>
    /// Used only for the gizmo circle; no movement or attack test reads it.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    
    //Ranges & Points //
    public float rangeAttack = 2.5f; // seek if bullets //
    /// <summary>
    /// Past this distance the enemy stands still; with defaults it closes in from 5 units and
    /// shoots under 2.5.
    /// </summary>
    public float rangePersecution = 5f; // seek // 
    float inicialSpeed = 2f;
    /// <summary>
    /// Fill speed per second for the health bar; at 100, a physics step of 0.01 s or more already
    /// spans the full 0 to 1 range.
    /// </summary>
    float speed = 100f;
    //-----------------//
    public float playerPos;
    
    
    //------------------//
    public static bool faceLeft;
    /// <summary>
    /// Per instance, so hits and attacks on one enemy of this class change these values only for
    /// that enemy; enemyDefeated is the exception, static and shared.
    /// </summary>
    public bool OnRange; // on range shoot//
    public bool Attack;
    /// <summary>
    /// Static, so one value for all instances; this class only assigns false to it, in Start and
    /// CheckHP.
    /// </summary>
    public static bool enemyDefeated; //if enemy is defeated //
    /// <summary>
    /// True during the first 0.1 s after a hit; it halts the chase and blocks every tag but
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack; //Activates knockback and change enemy //
    /// <summary>
    /// True for 0.3 s after a hit and checked only by the BulletGatlingun branch, so gatling hits
    /// are spaced at least 0.3 s apart.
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
    /// Remembers the gatling bullet's transform so its hit particles spawn at the bullet, not at
    /// PointImpact.
    /// </summary>
    Transform colPos;

    // Alter Damage //
    public float PLD;
    /// <summary>
    /// Level-based damage per hit, 2 times the player level plus 0.5, computed in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill for the bar, set by RefreshHP; 1 means full health, and a large hit can push it
    /// below 0.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    /// <summary>
    /// Repositioned 1 unit above CanvasPos and flipped with the enemy during FixedUpdate.
    /// </summary>
    public GameObject CanvasE;
    /// <summary>
    /// MaxHP must exist before actualHP and the bar ratio use it, so EnemyMaxHP runs first.
    /// </summary>
    void Start(){
        // A purchase flag of 1 lowers this spawn's chase speed by one, for example from 3.5 to
        // 2.5.
        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            standardSpeed--;
        }
        else
        {
            standardSpeed -= 0;
        }
        
        // This is a global physics setting, so it holds for all objects on those two layers, not
        // just this one.
        Physics2D.IgnoreLayerCollision(9, 10, true); //All "Enemy" objects will pass through player bullet //
        
        PLD = PlayerScript.PlayerLevel;
        
        //-------------------------------//
        EnemyMaxHP();
        actualHP = MaxHP;
        //-//
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static field, so each spawn resets it for the whole class.
        enemyDefeated = false; 
        
        EnemyOnKnockBack = false; // Un-Knockback At begining And knockback is Only if get hit //
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;
        
        // Throws a NullReferenceException when no object has the Player tag, since the lookup then
        // returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        // actualHP equals MaxHP here, so the ratio is 1; RefreshHP then sets the same target so
        // the bar stays still.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        
        RefreshHP((actualHP / MaxHP));
        
    }
    /// <summary>
    /// The distance feeds the chase and range tests, and OnRange must be set before Attacking runs,
    /// so this order is required.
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
        // Moves only when in chase range, out of the short knockback, not cooling down after a
        // volley and with no event; each step covers at most enemySpeed times the step time and
        // stops at the player's position.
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
        
        // Under rangeAttack with no event sets OnRange and over it clears it; the last case clears
        // it only under rangeClose. So at exactly 2.5, or between 1 and 2.5 during an event, the
        // old value stays.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true;
        }else if(playerPos > rangeAttack){
            OnRange = false;
        }else if(playerPos < rangeClose){ //To close
            OnRange = false;
        }

        // Player to the left gives x scale 1, to the right -1, with the canvas at 0.2 sharing that
        // sign; equal x leaves them alone, and the static faceLeft reflects the last instance to
        // run.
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
        // Runs started while i is nonzero return at once, so starting one per step keeps the 0, 1,
        // 2 cycle going for EnemyDefeat to read.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length); // Range drop//

        
    }
    /// <summary>
    /// Attack is set before firing so later steps cannot start another volley; the follow-up shot
    /// comes 0.5 s later through Invoke.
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
    /// Reached only through Invoke's name string, so a rename must update that string too.
    /// </summary>
    void SpawnProjectil(){
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// After 0.5 s CanMove returns, and at 3 s in all Attack clears, allowing the chase and a new
    /// volley.
    /// </summary>
    IEnumerator CanAttack(){
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Advances i to 1 after 1 s, to 2 after 1 s more, and back to 0 after 2 s, so i is 2 for half
    /// of each 4 s cycle; starting with i nonzero does nothing.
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
    /// A collider carries one tag, so at most one branch applies per contact; damage comes before
    /// CheckHP, which needs the updated health, then knockback and flash begin.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col){ // If get hit those bullets (as child //
        // The only tag gated by the 0.3 s flag, and the only one whose particles follow the
        // bullet's transform.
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
        // Grenade and Splash remove a fixed 25 and 15 regardless of player level.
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
    /// At level 3 this removes 6.5, taking a 24 HP enemy to 17.5, a ratio of about 0.73.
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
    /// B through E add 3, 2, 3 and 7 to PLDamage; at level 3, BulletB removes 9.5.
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
    /// Health at or below zero schedules EnemyDefeat by name after 0.1 s; otherwise the damage clip
    /// plays. Negative health is possible until EnemyHPController clamps it.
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
    /// Stores the target only; EnemyHPController moves the visible bar later.
    /// </summary>
    public void RefreshHP(float healthPercentage){
        actualState = healthPercentage;
    }
    /// <summary>
    /// The fill changes only when off target, and actualHP is clamped into 0 to MaxHP after damage
    /// has already produced its ratio.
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
    /// Destroy is deferred to the end of the frame, so the particles, drops and rewards after it
    /// still run. The orb drops only when i is 2 right now.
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
    /// Below level 25, MaxHP is 4 times level plus 12; from 25, it is PLDamage plus 10.5. Level 10
    /// gives PLDamage 20.5 and MaxHP 52; level 25 gives 61.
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
    /// Both flags rise on a hit; the short one clears at 0.1 s, the long one at 0.3 s.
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
   /// Tints for 0.1 s, turns translucent white for 0.1 s, then returns to opaque white, replacing
   /// any other colour.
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
   /// Draws four range circles around the enemy in the editor to help tune the ranges.
   /// </summary>
   private void OnDrawGizmos(){ //Inspector View 
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }   
} 
