/*
 * Start reads the player level and a purchased speed option, sizes health from the level, and
 * fills the health bar. After that, every physics step chases, faces and shoots at the player,
 * then eases the bar toward the stored health fraction. Trigger hits choose a damage amount by the
 * collider's tag, then run the same steps: health check, a short knockback window and a color
 * flash. Health at or below zero schedules EnemyDefeat, which spawns effects and drops and adds
 * experience and score to static PlayerScript fields. The Attack and knockback flags are shared by
 * these paths, and each is set and later cleared by a timed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that scales its health to the player's level, chases the player inside
/// rangePersecution, fires two projectiles per attack and drops rewards on defeat. Each enemy
/// keeps its own state flags; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E011BV3Script : MonoBehaviour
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
    /// Fill rate per second for the health bar; at 100 with a 0.02 s step the bar can move 2 per
    /// step, so it covers its whole 0 to 1 range in one step.
    /// </summary>
    private float speed = 100f;
    public float enemySpeed;
    /// <summary>
    /// Speed chosen while knocked back and while the player is within rangeClose.
    /// </summary>
    public float closeSpeed;

    /// <summary>
    /// Drop-timing phase that EnemyDefeat reads; RandomizeDrop moves it from 0 to 1 to 2 and back
    /// to 0.
    /// </summary>
    private int i;
    /// <summary>
    /// Only read here: a value of exactly 1 at defeat spawns DropRecoveryPrefab.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 3.0f;
    public float rangePersecution = 6.5f;

    public float playerPos;

    /// <summary>
    /// Per instance: an enemy's knockback or attack state pauses only its own chasing and attacking;
    /// faceLeft and enemyDefeated stay static, shared by every instance of this class.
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
    /// Base damage of a plain Bullet, derived from the player level in EnemyMaxHP; the B to E
    /// variants add 2, 3, 5 or 6 to it.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fraction for the health bar, set through RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // With the purchase flag at 1, the Inspector speed drops by one (the default 2 becomes 1);
        // any other value forces it back to 2.
        if (GameStatusScript.EnemySpeedPurchased == 1) {
            enemyStandardSpeed --;
        } 
        else {
            enemyStandardSpeed = 2f;
        }

        // Turns off contacts between physics layers 9 and 10; this is a global Physics2D setting,
        // so it holds for every object on those layers.
        Physics2D.IgnoreLayerCollision(9, 10);
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is filled and before the bar fraction below is computed, since
        // both read MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated= false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Reading .transform fails with an exception if no object carries the Player tag, because
        // the lookup then returns null.
        player= GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Net effect of these steps: the bar starts at actualHP / MaxHP, which is 1 because
        // actualHP was just set to MaxHP, and RefreshHP makes 1 the target so the bar stays still.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Measured once per step; every range check below uses this one value.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        
        if (EnemyOnKnockBack) {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack) {
            enemySpeed = enemyStandardSpeed;
        }

        // Chasing needs all four conditions: player within rangePersecution, no active knockback,
        // no attack in progress and PlayerScript.ToEvent at 0. Inside FixedUpdate, Time.deltaTime
        // is the fixed step, so speed 2 with a 0.02 s step moves the enemy 0.04 units toward the
        // player.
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

        // Below rangeAttack with ToEvent at 0 sets OnRange; above rangeAttack clears it; below
        // rangeClose while ToEvent is not 0 also clears it. At exactly rangeAttack, or between the
        // two ranges while ToEvent is not 0, it keeps its last value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true; 
        }
        else if (playerPos > rangeAttack) {
            OnRange = false;
        }
        else if (playerPos < rangeClose) {
            OnRange = false;
        }

        // A player at the same x counts as left. The body's x scale and the canvas's x scale
        // switch sign together, and the static faceLeft ends up holding whatever the last enemy to
        // run wrote.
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
        // Reads the OnRange value computed just above, so it has to stay after the range checks.
        Attacking();
        // A new coroutine starts every step; any that start while i is not 0 finish at once
        // without changing it.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// One projectile spawns now and a second through Invoke 0.5 s later, from wherever
    /// ProjectilSpawn is at that moment. Attack stays true for the 3 s that CanAttack runs, which
    /// pauses chasing and blocks another volley, so a volley can start at most every 3 s.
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
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    /// <summary>
    /// From i at 0, one coroutine sets it to 1 after 1 s, to 2 after another 1 s, and back to 0
    /// after 2 more s. Since EnemyDefeat drops the orb only while i is 2, the drop depends on the
    /// moment of defeat.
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
    /// A collider has one tag, so at most one branch runs per contact. Gatling bullets are gated by
    /// EnemyKnockBack, which stays set for 0.3 s after a hit, and put particles at the bullet.
    /// Every other tag is gated by EnemyOnKnockBack, set for only 0.1 s, and uses PointImpact.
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
        // Grenade and Splash remove fixed amounts whatever the level; at level 3 (MaxHP 22), one
        // grenade for 26 defeats the enemy.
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
    /// Each damage method subtracts its amount and passes the new fraction to RefreshHP; health may
    /// go below zero here, and EnemyHPController clamps it on the next step.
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
    /// PLDamage is 2 × level + 0.5 and MaxHP is 3 × (PLDamage + 0.5) + 1, which equals 6 × level +
    /// 4. At level 3 that gives PLDamage 6.5 and MaxHP 22, so four plain bullets are needed. Every
    /// level band below applies the same formula.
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
    /// Defeat is deferred 0.1 s through Invoke; a hit the enemy survives plays soundDamage instead.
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
    /// The bar moves first, then health is clamped into 0..MaxHP.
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
    /// Destroy takes effect only at the end of the frame, so the effects, drops and rewards below
    /// still run. Each defeat adds 35 experience and 22 score.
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
    /// EnemyOnKnockBack lasts 0.1 s: it pauses chasing, selects closeSpeed and blocks most bullet
    /// tags. EnemyKnockBack lasts 0.3 s in total and blocks only gatling bullets.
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
    /// Hit flash: a tinted color for 0.1 s, then partly transparent white for 0.1 s, then opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy() {
        spriteRenderer.color = new Color (1,1,0.6666667f,1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color (1,1,1,0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color (1,1,1,1);
    }
    /// <summary>
    /// Editor outlines of the four ranges, all centered on this enemy.
    /// </summary>
    void OnDrawGizmos(){
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
