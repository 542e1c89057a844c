/*
 * Drives one slime-type enemy each physics step. It steps toward the player, flips to face them,
 * sets OnRange from distance and fires projectile bursts through Attacking. Hits arriving through
 * OnTriggerEnter2D subtract health and start knockback and flash coroutines. Health lives in
 * actualHP: the damage methods update it and the target fraction actualState, and
 * EnemyHPController eases the bar toward that target on the next FixedUpdate. Start must run
 * EnemyMaxHP before copying MaxHP into actualHP, since it can replace the inspector value. Defeat
 * is delayed 0.1 s through Invoke and adds experience and score to PlayerScript's static totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chasing enemy that moves toward the player, fires a two-shot burst in range and takes damage
/// from several bullet tags. Health and damage scale with PlayerScript.PlayerLevel. The state flags
/// are per instance, except faceLeft and enemyDefeated, which are static and shared.
/// </summary>
public class ESlimeBLV3Script : MonoBehaviour
{   
    
    
    /// <summary>
    /// Cached in Start from the object tagged Player and read every step; with no such object in
    /// the scene, Start throws when it reads transform.
    /// </summary>
    private Transform player;
    /// <summary>
    /// The inspector value is kept unless PlayerScript.PlayerLevel is exactly 5, 10, 15, 20 or 25
    /// when Start runs; see EnemyMaxHP.
    /// </summary>
    public float MaxHP = 7f;
    /// <summary>
    /// Speed in units per second; FixedUpdate rewrites it every step, so the inspector value does
    /// not survive.
    /// </summary>
    public float enemySpeed = 3f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
     public float rangeVision = 7f;  // Rango de visión del enemigo
    public float rangeClose = 2f;
    public float rangeShoot = 1f; 
    public float rangeAttack = 1.5f; 
    public float rangePersecution = 5f;
    public Collider2D colaider;
    /// <summary>
    /// Current health, lowered by the DownHP family. EnemyHPController clamps it into 0..MaxHP only
    /// after each hit has already been turned into a bar fraction.
    /// </summary>
    public float actualHP;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Counter stepped 0, 1, 2 and back by RandomizeDrop; EnemyDefeat drops an orb only when it is
    /// 2.
    /// </summary>
    private int i;
    private float shotCooldown;
    /// <summary>
    /// A recovery drop happens only when this equals exactly 1; nothing here assigns it, so the
    /// value set on the component decides.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance from the rigidbody position to the player, recomputed every FixedUpdate and
    /// compared against the range fields.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Static flags are shared by all slimes of this type. A hit on one slime puts only that slime
    /// into knockback, and one attack locks attacking for that slime alone.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
     /// <summary>
     /// True for the first 0.1 s of OutOfKnockBack; it blocks movement and every damage tag except
     /// BulletGatlingun.
     /// </summary>
     public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only the BulletGatlingun branch checks it, so that tag is
    /// ignored three times as long as the others.
    /// </summary>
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
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Per-hit base damage from player level, equal to 2 * level + 0.5; level 5 gives 10.5.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    /// <summary>
    /// Bar fill rate per second. At 100 and a 0.02 s physics step the fill can move 2 per step, so
    /// it reaches any target between 0 and 1 within one step.
    /// </summary>
    private float speed = 100f;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr, written by RefreshHP and chased by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// A point one unit beside the slime on the player's side, recomputed each step.
    /// </summary>
    [SerializeField] Vector2 enemyPosition;
    private void Start()
    {
        // A global physics setting, not a per-object one; every instance sets it again in Start.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is copied from MaxHP, because it may overwrite MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Converting through Vector2 sets the z coordinate to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // This flag is static, so each new slime resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The net effect of these lines is a full bar with actualState at 1, since actualHP equals
        // MaxHP at this point.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate(){
        


       // Steps toward the player on x if the x values differ, otherwise on y, otherwise keeps the
       // slime's own position.
       if(player.position.x < transform.position.x){
       enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if(player.position.x > transform.position.x){
        enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if(player.position.y < transform.position.y){
        enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if(player.position.y > transform.position.y){
        enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if(player.position.x == transform.position.x){
         enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if(player.position.y == transform.position.y){
         enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
      
      
   
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The move below runs only while EnemyOnKnockBack is false, so it always sees the 3 set
        // here. The later rangeClose and Attack assignments are overwritten here before the next
        // move.
        if(EnemyOnKnockBack == true){
             enemySpeed = 0;
             
        }
        else if(EnemyOnKnockBack == false){
            enemySpeed = 3;
        }
       
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chases only inside rangePersecution and while no attack lock is active, so the slime
        // stands still for the whole 3 s of CanAttack.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0){
            Vector2 mousePos  = new Vector2 (player.position.x ,player.position.y);
            // Inside FixedUpdate, Time.deltaTime is the physics step, so at speed 3 and 0.02 s the
            // slime moves 0.06 units per step and never passes the player.
            Vector2 smoothedPos = Vector2.MoveTowards(rb2D.position, mousePos, enemySpeed * Time.deltaTime);  
            rb2D.MovePosition(smoothedPos);
        }
        if(playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
       else
        {
            enemySpeed = 3;
        }
        if (Attack == true){
            enemySpeed = 0;
        }
        if (Attack == false){
            enemySpeed = 3;
        }
        animator.SetBool("Move", true);

     // Shows MaxHP, not current health; the fill bar carries current health.
     EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
      
        // The third branch is reached only when the distance equals rangeAttack or ToEvent is
        // nonzero. If the player is not inside rangeClose either, OnRange keeps last step's value.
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
        // A negative x scale mirrors the sprite to face right; with equal x nothing changes.
        // faceLeft is static, so the slime updated last in a step sets it for all.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(0.35f, 0.35f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-0.35f,0.35f,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3 (-0.2f, 0.2f, 1f);
        }
        

        // Attacking reads the OnRange just computed, so it must come after that block.
        Attacking();
        // Starts a new coroutine every step. One started while i is not 0 ends at once, so only
        // those started at 0 advance the counter.
        StartCoroutine(RandomizeDrop());
         Random.Range(0, RandomDrop.Length);
    }
     private void Attacking()
    {
        // Attack stays set for 3 s, so at most one burst begins every 3 s. The first shot fires
        // now and the second 0.5 s later.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0){
            Attack = true;
            CanMove = false;
           Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
           // Invoke finds the method by its name string, so renaming SpawnProjectil stops the
           // second shot.
           Invoke("SpawnProjectil", 0.5f);
        StartCoroutine(CanAttack());
        }
        
    }
    private void SpawnProjectil(){
         Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
         
    }
    /// <summary>
    /// Runs alongside the delayed second shot: CanMove returns at 0.5 s, when that shot fires, and
    /// Attack clears 3 s after the burst began.
    /// </summary>
    private IEnumerator CanAttack()
    {  
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        
        yield return new WaitForSeconds(2.5f);
     
        Attack = false;
       
    }
   private IEnumerator RandomizeDrop()
   
   {
       

        // The nested checks always pass right after each assignment, so one coroutine waits 1 s, 1
        // s and 2 s while moving i from 0 to 1, then 2, then back to 0.
        if (i == 0)
        {   
            
            
   
            yield return new WaitForSeconds(1f);
            i =  1;
            
            if (i == 1)
            {
    
               
                 yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2){
                    
                    
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
        
    }
     private void OnTriggerEnter2D(Collider2D col)
    {  
         // A collider has one tag, so at most one branch runs per contact. Gatling hits spawn
         // particles at the bullet and wait out the longer EnemyKnockBack window; the other tags
         // spawn them at PointImpact.
         if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {   
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied first so that CheckHP sees the new health.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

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
        if(col.tag == "BulletD" && EnemyOnKnockBack == false)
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

         // Grenade and Splash deal flat damage that does not scale with player level.
         if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }
    
      public void DownHP()
    {   
        // Example: at level 5, MaxHP is 37 and PLDamage is 10.5, so one Bullet leaves 26.5 and a
        // target fraction of about 0.72.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
        

    }
     public void DownHPG()
    {
        // The fraction is taken before any clamping, so a hit larger than the remaining health
        // gives a negative target.
        actualHP = actualHP -25f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP -20f;
        RefreshHP(actualHP / MaxHP);
    }

     public void DownHPb()
    {
        // BulletB and BulletE add 12 to the level damage, which is 22.5 per hit at level 5.
        actualHP = actualHP - (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 10f);
        RefreshHP(actualHP / MaxHP);
      
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
        
    }
    
 public void CheckHP()
    {  
        
        // Resets the shared static on every hit, for all instances.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // Defeat waits 0.1 s, and the knockback flags block further hits for at least that
            // long. The string must match EnemyDefeat.
            Invoke("EnemyDefeat", 0.1f);
        }
        else{
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
 public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Moves by at most speed times the step; see the speed field.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping happens here, one physics step after a hit, so actualHP can sit below 0 between
        // a hit and the next FixedUpdate.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }
     public void EnemyDefeat(){
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // An orb drops only if the drop counter is 2 at this moment.
        if (i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
         if (DropRecovery == 1f){
         Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        
            // Fixed rewards that do not scale with level.
            PlayerScript.PlayerExp += 28f;
            PlayerScript.Score += 22f;
    
        
        
        
    }
    private void EnemyMaxHP(){
      PLD = PlayerScript.PlayerLevel;
      // Equals 2 * level + 0.5; level 1 gives 2.5.
      PLDamage = (PLD * 2f) + 1f - 0.5f;
        
        

        // Only these exact levels replace MaxHP, each with (PLDamage + 0.5) * 2 + 15, which is 4 *
        // level + 17. Level 5 gives 37 and level 10 gives 57; every other level keeps the
        // inspector value.
        if (PlayerScript.PlayerLevel == 5)
        {
             MaxHP = ((PLDamage + 0.5f) * 2f + 15f);
        }
        if (PlayerScript.PlayerLevel == 10)
        {
             MaxHP = ((PLDamage + 0.5f) * 2f + 15f);
        }
        if (PlayerScript.PlayerLevel == 15)
        {
             MaxHP = ((PLDamage + 0.5f) * 2f + 15f);
        }
         if (PlayerScript.PlayerLevel == 20)
        {
             MaxHP = ((PLDamage + 0.5f) * 2f + 15f);
        }
        if (PlayerScript.PlayerLevel == 25)
        {
             MaxHP = ((PLDamage + 0.5f) * 2f + 15f);
        }
    }

     IEnumerator OutOfKnockBack()
    {   EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f); 
        
        EnemyOnKnockBack= false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack= false;
    }

    // Corrutina para el efecto de parpadeo por daño
    IEnumerator ChangeColorEnemy()
    {
        
        // The whole flash lasts 0.2 s and always ends at plain white, whatever color the sprite
        // had before.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f); // Parpadeo al recibir daño
        yield return new WaitForSeconds(0.1f); // Tiempo que dura el parpadeo
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f); // Tiempo que dura el parpadeo
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f); // Color original
    }

    // Método para dibujar el área de visión en el editor de Unity
    void OnDrawGizmos()
    {
        // All circles share one color, so they are told apart only by size.
        Gizmos.color = Color.green;
        
        // Rango de visión
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
     
    }
}
