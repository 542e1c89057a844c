/*
 * Each physics step eases a world-space HP bar toward the current health ratio and measures the
 * distance to the player. The enemy chases the player's exact position while within
 * rangePersecution and not attacking or knocked back, and flips both the sprite and the bar canvas
 * to face it. Inside rangeAttack, Attacking fires two projectiles half a second apart and blocks a
 * new volley for three seconds. MaxHP and the per-hit damage PLDamage are both derived once in
 * Start from PlayerScript.PlayerLevel, so each BulletGatlingun hit subtracts a fixed amount.
 * Defeat spawns particles and possibly an orb and a recovery drop, and adds level experience and
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01AV2Script: MonoBehaviour{

    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;

    private int i;
    /// <summary>
    /// Not assigned in this class; EnemyDefeat spawns DropRecoveryPrefab only when this equals
    /// exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Start replaces this through EnemyMaxHP before actualHP is set, so the 7 here never takes
    /// effect.
    /// </summary>
    public float MaxHP = 7f;

    public float enemySpeed = 2.5f;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    /// <summary>
    /// Static and shared across every instance of this class; the knockback, attack and move flags
    /// below belong to each enemy.
    /// </summary>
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

    private float inicialSpeed = 2f;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    /// <summary>
    /// Fill speed of the HP bar per second; at 100 a single physics step covers the bar's whole 0–1
    /// range.
    /// </summary>
    private float speed = 100f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio that EnemyHPController eases the bar toward; it is set through RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

	void Start(){
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP = MaxHP so the enemy starts with the level-scaled value.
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
        // Because actualHP equals MaxHP at this point, these lines end with a full bar and
        // actualState at 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
	}

	void FixedUpdate(){
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack){
            enemySpeed = 0f;
        }
        else if(!EnemyOnKnockBack){
            enemySpeed = 2.5f;
        }

        // Movement also stops for the whole three seconds that Attack stays set after a volley.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f){
            Vector2 targetPostion = new Vector2(player.position.x, player.position.y);
            Vector2 newPostion = Vector2.MoveTowards(rb2D.position, targetPostion, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPostion);
        }

        if(playerPos <= rangeClose){
            enemySpeed = 0f;
        }
        else{
            enemySpeed = 2.5f;
        }

        // At a distance equal to rangeAttack, or below it while ToEvent is nonzero, OnRange keeps
        // its previous value unless the distance is also under rangeClose.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f){
            OnRange = true;
        }
        else if (playerPos > rangeAttack){
            OnRange = false;
        }
        else if(playerPos < rangeClose){
            OnRange = false;
        }
        if (player.position.x < transform.position.x){
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale takes the same sign as the enemy's own scale.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
	}
    private void Attacking(){
        // Fires one projectile at once and schedules a second through Invoke 0.5 s later; Attack
        // then blocks another volley until CanAttack clears it.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f) {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil(){
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove becomes true after 0.5 s, and Attack becomes false after 3 s in total.
    /// </summary>
    IEnumerator CanAttack(){
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop(){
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
    void OnTriggerEnter2D(Collider2D col) {
        // EnemyKnockBack gives 0.3 s of immunity to further hits, and the hit particles appear at
        // the bullet's transform instead of a fixed point.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack){
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Player" && PlayerScript.OnHG == 1f) {
        }
    }
    public void DownHP() {
        // PLDamage was fixed in Start, so player level-ups after this enemy spawned do not change
        // the damage it takes.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP() {
        enemyDefeated = false;
        if (actualHP <= 0) {
            Invoke("EnemyDefeat", 0.1f);
        }
        else {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage){
        actualState = healthPercentage;
    }
    private void EnemyHPController(){
        // The ratio reaches RefreshHP before actualHP is clamped below, so overkill damage can
        // give a negative target; Image clamps fillAmount to the 0–1 range.
        if (EnemyHPBarr.fillAmount != actualState){
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Keeps actualHP within 0 to MaxHP.
        if (actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if (actualHP < 0f){
            actualHP = 0f;
        }
    }
    public void EnemyDefeat() {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1f){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Rewards go to LevelExp and LevelPoints rather than PlayerExp.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
	}
    private void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;                                       //level
        // PLDamage is 2·level + 0.5, and MaxHP is (PLDamage + 0.5)·k + 1 with k falling from 15 to
        // 2 as the level rises. Level 3 gives damage 6.5 and MaxHP 7·15 + 1 = 106, so 17 hits are
        // needed. Level 10 gives 20.5 and 21·9 + 1 = 190, or 10 hits. Level 25 gives 50.5 and 51·2
        // + 1 = 103, or 3 hits. The level ranges do not overlap, so only one formula applies.
        PLDamage = (PLD * 2) + 1 - 0.5f;                                  //dmg player
        if(PlayerScript.PlayerLevel < 5f){
            MaxHP = (PLDamage + 0.5f) * 15 + 1f; 
        }
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f){
            MaxHP = (PLDamage + 0.5f) * 10 + 1f; 
        }
        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f){
            MaxHP = (PLDamage + 0.5f) * 9 + 1f; 
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f){
            MaxHP = (PLDamage + 0.5f) * 7 + 1f; 
        }
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f){
            MaxHP = (PLDamage + 0.5f) * 5 + 1f; 
        }
        if (PlayerScript.PlayerLevel >= 25){
            MaxHP = (PLDamage + 0.5f) * 2 + 1f; 
        }
    }
    IEnumerator OutOfKnockBack() {
            // EnemyOnKnockBack (speed 0) lasts 0.1 s, while EnemyKnockBack (hit immunity) lasts
            // 0.3 s in total.
            EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);
            EnemyOnKnockBack = false;
            yield return new WaitForSeconds(0.2f);
            EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy(){
        // The sprite shows a yellow tint for 0.1 s, then partial transparency for 0.1 s, then
        // returns to normal. At 0.2 s this ends inside the 0.3 s immunity window, so fades from
        // separate hits do not overlap.
        Color color1 = new Color(1f, 1f, 170.0f / 255.0f, 1f);
        spriteRenderer.color = color1;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 180.0f / 255.0f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }
    void OnDrawGizmos(){
        // Draws four of the five ranges; rangeShoot is left out.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
