/*
 * Drives a ranged enemy that chases the player, shoots projectiles when the player is close
 * enough, takes damage from tagged colliders, and dies with rewards. Start scales MaxHP and the
 * base hit damage from PlayerScript.PlayerLevel, then fills the health bar. Each FixedUpdate moves
 * the health bar toward actualState, measures the distance to the player, chases, sets OnRange,
 * faces the player and calls Attacking. OnTriggerEnter2D picks a DownHP variant by tag, calls
 * CheckHP, and starts the knockback and flash coroutines; CheckHP schedules EnemyDefeat once HP
 * reaches zero. The flags Attack, EnemyOnKnockBack and EnemyKnockBack are set and cleared by timed
 * coroutines, and they gate chasing, firing and further hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random=UnityEngine.Random;

public class E02A13Script : MonoBehaviour
{
    /// <summary>
    /// Start finds this by the Player tag and FixedUpdate reads it every step, so an object tagged
    /// Player must exist when Start runs.
    /// </summary>
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7;
    public float actualHP;
    public float enemyStandardSpeed = 2.5f;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// A drop cycle counter that RandomizeDrop steps through 0, 1, 2 and back to 0; EnemyDefeat
    /// spawns the orb only when it is 2.
    /// </summary>
    int i;
    public  float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 6f;
    public float rangeClose = 1f; 
    public float rangeAttack = 3f; 
    public float rangePersecution = 6.5f;

    public float playerPos;
    /// <summary>
    /// This is static, so every instance of this class writes the same flag, and the last enemy to
    /// run FixedUpdate decides its value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange; 
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack; 
    public bool EnemyKnockBack;
    public bool CanMove;
    
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab;
    public GameObject OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    /// <summary>
    /// PLDamage is the damage of a base hit, derived from the player level in EnemyMaxHP; the
    /// bullet variants add a flat bonus on top of it.
    /// </summary>
    public float PLD, PLDamage;
    private float inicialSpeed = 2;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// actualState is the fill fraction the health bar moves toward, and speed is the change in
    /// fill allowed per second.
    /// </summary>
    private float speed = 100f, actualState; 
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start() {
        // A purchased enemy speed upgrade lowers the chase speed by one unit, for example from 2.5
        // to 1.5.
        if(GameStatusScript.EnemySpeedPurchased == 1){
            enemyStandardSpeed--;
        }
        // This turns off contacts between physics layers 9 and 10 for the whole scene, not only
        // for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be computed before actualHP copies it on the next line.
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
        // After these assignments the bar shows actualHP/MaxHP, which is 1 at spawn, and RefreshHP
        // sets that same value as the target, so the bar does not animate at start.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount=actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    private void FixedUpdate() {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // This is the distance to the player in world units, and every range check below compares
        // against it.
        playerPos = Vector2.Distance(player.position, rb2D.position); 

        // This runs before the chase, so movement reads the knockback-dependent speed. Because the
        // chase is skipped during knockback, it always moves at enemyStandardSpeed.
        if(EnemyOnKnockBack){
            enemySpeed = closeSpeed;
        }
        else if(!EnemyOnKnockBack){
            enemySpeed = enemyStandardSpeed;
        }

        // Chasing stops during the short knockback, during the whole three-second attack cycle,
        // and whenever PlayerScript.ToEvent is not 0. Inside FixedUpdate, Time.deltaTime returns
        // the fixed step, so at speed 2.5 with a 0.02 s step the body moves 0.05 units per step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0){ // EL PERSIGUE
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The knockback check above replaces this value at the start of the next step, before any
        // movement reads it.
        if(playerPos <= rangeClose){
            enemySpeed = closeSpeed;
        }
        else{
            enemySpeed = enemyStandardSpeed;
        }

        // Inside rangeAttack, OnRange turns on only while ToEvent is 0, and beyond rangeAttack it
        // turns off. At exactly rangeAttack, or inside it while ToEvent is not 0, it turns off
        // only when the player is also inside rangeClose; otherwise it keeps last step's value.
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

        // The sprite flips through the sign of its x scale, which is 1 when the player is level
        // with or left of the enemy, and the canvas x scale changes sign with it.
        if (player.position.x <= transform.position.x){
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
        }
        else if (player.position.x > transform.position.x){ 
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
        }

        // RandomizeDrop is started every fixed step, and runs that begin while i is not 0 end at
        // once.
        Attacking();
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Fires one projectile now and a second one 0.5 s later through Invoke, then starts CanAttack.
    /// Attack stays true for 3 s, so volleys are at least 3 s apart and the enemy does not chase in
    /// between.
    /// </summary>
    private void Attacking(){ // ATACA
        if(OnRange && !Attack && PlayerScript.ToEvent == 0){
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil(){
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, when the second shot fires, and Attack clears 2.5 s after
    /// that.
    /// </summary>
    private IEnumerator CanAttack(){ // ATURDE
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Each run waits 1 s and sets i to 1, waits 1 s and sets it to 2, then waits 2 s and resets it
    /// to 0. So while a run is active, i is 2 for two seconds out of every four.
    /// </summary>
    private IEnumerator RandomizeDrop(){
        if(i == 0){
            yield return new WaitForSeconds(1f);
            i = 1;
          
            if(i==1){
                yield return new WaitForSeconds(1f);
                i = 2;

                if(i == 2){
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each tag applies its own damage, then CheckHP, a knockback and a colour flash. Gatling hits
    /// are gated by EnemyKnockBack, which lasts 0.3 s, and spawn particles at the bullet. All other
    /// tags are gated by EnemyOnKnockBack, which lasts 0.1 s, and spawn particles at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col) { // DETECTA COLISIONES
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack) // GATLINGUN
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

        if (col.tag == "Grenade" && !EnemyOnKnockBack) // GRANADA
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack) // SPLASH
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// A base hit subtracts PLDamage, for example 6.5 at player level 3, and passes the new
    /// fraction to RefreshHP. HP may drop below zero here until EnemyHPController clamps it.
    /// </summary>
    public void DownHP(){
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Grenade and splash hits deal a fixed 25 and 15 that do not depend on player level.
    /// </summary>
    public void DownHPG(){ // G
        actualHP = actualHP - 25;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS(){ // s
        actualHP = actualHP - 15;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Bullet tiers B to E add 2, 3, 5 and 6 to the base hit, so at level 3 a BulletE hit deals
    /// 12.5.
    /// </summary>
    public void DownHPb(){
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc(){
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd(){
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPe(){
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5, and MaxHP is (PLDamage + 0.5) × multiplier + 1. The multiplier
    /// is 6 below level 5, 5 from 5 to under 10, 3 from 10 to under 20, 2 from 20 to under 25, and
    /// 1 from 25 up. At level 3, PLDamage is 6.5 and MaxHP is 7 × 6 + 1 = 43, so seven base hits
    /// kill. At level 12, PLDamage is 24.5 and MaxHP is 76. Every level matches exactly one of the
    /// separate ifs.
    /// </summary>
    private void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1;
        PLDamage = PLDamage - 0.5f;
        
        if(PlayerScript.PlayerLevel < 5){
            MaxHP = ((PLDamage + 0.5f) * 6) + 1;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){
            MaxHP = ((PLDamage + 0.5f) * 5) + 1;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }
        if(PlayerScript.PlayerLevel >= 25){
            MaxHP = ((PLDamage + 0.5f) * 1) + 1;
        }
    }


    /// <summary>
    /// Defeat is scheduled 0.1 s later instead of running at once, while a hit the enemy survives
    /// plays soundDamage.
    /// </summary>
    public void CheckHP(){
        enemyDefeated = false;
        
        if(actualHP <= 0){
            Invoke("EnemyDefeat", 0.1f);
        }
        else{
            audioSource.clip = soundDamage;
            audioSource.Play(); 
        }
    }
    /// <summary>
    /// This only records the target; EnemyHPController moves the bar toward it on each fixed step.
    /// </summary>
    public void RefreshHP(float healthPercentage){
        actualState = healthPercentage;
    }
    /// <summary>
    /// MoveTowards allows Time.deltaTime × 100 per step, which is 2 with a 0.02 s step. That covers
    /// the whole 0 to 1 range, so the bar reaches its target in one step. actualHP is clamped to
    /// the range 0 to MaxHP here, after damage has already been applied and reported.
    /// </summary>
    private void EnemyHPController(){
        if(EnemyHPBarr.fillAmount != actualState){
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
    /// Destroy takes effect at the end of the frame, so the particle, drop and reward lines below
    /// still run. The orb spawns only if i is 2. The recovery drop spawns only when DropRecovery, a
    /// public field that can be set in the Inspector, equals 1. Each defeat adds 15 experience and
    /// 12 points.
    /// </summary>
    public void EnemyDefeat(){ // DERROTA
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
            
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and blocks chasing and non-gatling hits, while EnemyKnockBack
    /// lasts 0.3 s and blocks gatling hits.
    /// </summary>
    private IEnumerator OutOfKnockBack(){ // KNOCKBACK
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flashes pale yellow for 0.1 s, then partly transparent white for 0.1 s, then restores opaque
    /// white.
    /// </summary>
    private IEnumerator ChangeColorEnemy(){ // CAMBIA COLOR A AMARILLO
        Color yellowColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellowColor;
        yield return new WaitForSeconds(0.1f);
        Color whiteColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = whiteColor;
        yield return new WaitForSeconds(0.1f);
        Color standardColor = new Color(1,1,1,1);
        spriteRenderer.color = standardColor;
    }

    /// <summary>
    /// Runs in the editor only and draws all four ranges as green circles centred on the enemy.
    /// </summary>
    private void OnDrawGizmos(){
        // VERDE
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
    
}
