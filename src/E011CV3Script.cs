/*
 * Runs a shooting enemy whose health follows the player level. Start applies a purchased speed
 * option and sizes and fills the health bar. Each physics step then updates the bar, chases and
 * faces the player, and fires a two-shot volley when in range. Hits are told apart by collider tag
 * and all lead through CheckHP, which either plays a hurt sound or schedules EnemyDefeat to spawn
 * drops and pay out experience and score. Timed coroutines own the Attack and knockback flags,
 * which gate both chasing and taking further hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011CV3Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    
    public float actualHP;

    public float MaxHP = 7f;
    public float enemyStandardSpeed = 2f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Health bar fill rate; 100 per second times a 0.02 s step lets the bar jump its full 0 to 1
    /// range in a single step.
    /// </summary>
    private float speed = 100f;
    public float enemySpeed;
    /// <summary>
    /// Applied during knockback and while within rangeClose.
    /// </summary>
    public float closeSpeed;

    /// <summary>
    /// Phase counter 0, 1, 2 advanced by RandomizeDrop; EnemyDefeat drops the orb only when it is
    /// 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Read only here: spawns DropRecoveryPrefab on defeat when it is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 3.0f;
    public float rangePersecution = 6.5f;

    public float playerPos;

    /// <summary>
    /// Knockback and attack state belong to each instance; faceLeft and enemyDefeated are static.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;

    public bool CanMove = false;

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
    // SONIDO DE IMPACTO
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    public float PLD;

    /// <summary>
    /// Damage of a plain Bullet, set from the player level by EnemyMaxHP; bullet types B to E add
    /// 2, 3, 5 and 6.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Fraction the bar is heading to; RefreshHP writes it and EnemyHPController moves the bar
    /// toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // Flag 1 lowers the Inspector speed by one (2 becomes 1); otherwise the speed is reset to
        // 2.
        if (GameStatusScript.EnemySpeedPurchased == 1) {
            enemyStandardSpeed --;
        } 
        else {
            enemyStandardSpeed = 2f;
        }

        // Global Physics2D switch: objects on layers 9 and 10 stop colliding with each other
        // everywhere.
        Physics2D.IgnoreLayerCollision(9, 10);
        PLD = PlayerScript.PlayerLevel;
        // MaxHP has to be computed before actualHP and the bar fraction read it.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated= false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if nothing is tagged Player, since the lookup returns null and .transform is then
        // read.
        player= GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar ends at actualHP / MaxHP, which is 1 here, and RefreshHP sets the same target so
        // nothing animates at first.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Used by the chase, speed and attack-range checks below.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        
        if (EnemyOnKnockBack) {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack) {
            enemySpeed = enemyStandardSpeed;
        }

        // Moves only when the player is inside rangePersecution, with no knockback, no attack and
        // ToEvent at 0. Each step covers enemySpeed × fixed step, for example 2 × 0.02 = 0.04
        // units.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) {
            Vector2 enemyPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, enemyPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // OnRange is set below rangeAttack when ToEvent is 0 and cleared above rangeAttack or
        // below rangeClose. In any other case, such as exactly at rangeAttack, it keeps its
        // previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true; 
        }
        else if (playerPos > rangeAttack) {
            OnRange = false;
        }
        else if (playerPos < rangeClose) {
            OnRange = false;
        }

        // Ties on x face left. The canvas scale is flipped along with the body, and every instance
        // writes the shared static faceLeft.
        if(player.position.x <= transform.position.x){
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x){
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Depends on OnRange from this step, so it follows the range checks.
        Attacking();

        // Started every step; a run that begins with i not at 0 ends immediately.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Two shots 0.5 s apart, the second from ProjectilSpawn's position at that later moment.
    /// Attack blocks chasing and new volleys for the 3 s that CanAttack waits.
    /// </summary>
    void Attacking() {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position , ProjectilSpawn.rotation);
            Invoke("SpawnProjectil" , 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position , ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns at 0.5 s; Attack clears at 3 s.
    /// </summary>
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run beginning at i 0 holds 0 for 1 s, 1 for 1 s, then 2 for 2 s before returning to 0,
    /// so the orb drop depends on when defeat happens.
    /// </summary>
    IEnumerator RandomizeDrop() {
        if (i == 0) {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1) {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2) {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// A contact matches at most one tag. Gatling bullets are refused during the 0.3 s
    /// EnemyKnockBack window and put particles at the bullet; the others are refused during the 0.1
    /// s EnemyOnKnockBack window and use PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)  {
        if(col.tag=="BulletGatlingun" && !EnemyKnockBack) {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="Bullet" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="BulletB" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="BulletC" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="BulletD" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="BulletE" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Fixed damage that ignores level: 26 for a grenade, 15 for a splash; at level 1 (MaxHP
        // 10) either one is lethal.
        if (col.tag=="Grenade" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag=="Splash" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Subtracts, then passes the fraction to RefreshHP; negative health is clamped only by
    /// EnemyHPController on the next step.
    /// </summary>
    public void DownHP() {
        actualHP = actualHP - PLDamage;
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPG() {
        actualHP = actualHP - 26;
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPS() {
        actualHP = actualHP - 15;
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPb() {
        actualHP = actualHP - (PLDamage + 2);
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPc() {
        actualHP = actualHP - (PLDamage + 3);
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPd() {
        actualHP = actualHP - (PLDamage + 5);
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    public void DownHPe() {
        actualHP = actualHP - (PLDamage + 6);
        float healthPercentage = actualHP / MaxHP;
        RefreshHP(healthPercentage);
    }
    /// <summary>
    /// MaxHP works out to 6 × level + 4 (level 1: PLDamage 2.5, MaxHP 10), and each band uses that
    /// same formula.
    /// </summary>
    void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2 + 1) - 0.5f;
        if (PlayerScript.PlayerLevel < 5){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
        if (PlayerScript.PlayerLevel >= 25){
            MaxHP = (((PLDamage + 0.5f) * 3 ) + 1);
        }
    }
    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later through Invoke; otherwise soundDamage plays.
    /// </summary>
    public void CheckHP(){
        enemyDefeated= false;
        if(actualHP <= 0) {
            Invoke("EnemyDefeat" , 0.1f);
        }
        else {
            // SONIDO DE IMPACTO
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage){
        actualState =  healthPercentage;
    }
    /// <summary>
    /// Eases the bar, then keeps actualHP within 0..MaxHP.
    /// </summary>
    void EnemyHPController(){
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if (actualHP < 0){
            actualHP = 0;
        }
    }
    /// <summary>
    /// Because Destroy completes at frame end, the particles, drops and the 35 experience and 22
    /// score below are still applied.
    /// </summary>
    public void EnemyDefeat() {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position , SpawnOrbe.rotation);
        }
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position , SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
        PlayerScript.Score = PlayerScript.Score + 22;
    }
    /// <summary>
    /// The first 0.1 s stops chasing and most hits; gatling hits stay blocked until 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack() {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Flashes a tint, then partial transparency, 0.1 s each, and returns to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy() {
        spriteRenderer.color = new Color (1,1,0.6666667f,1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color (1,1,1,0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color (1,1,1,1);
    }
    /// <summary>
    /// Draws the four range circles around the enemy in the editor.
    /// </summary>
    void OnDrawGizmos(){
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
