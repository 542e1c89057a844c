/*
 * Runs one ranged enemy on each physics step. It picks a one-unit step toward the player to choose
 * a walk animation, chases while the player is within pursuit range, and fires through Attacking
 * when the player is close enough. Hits arrive as trigger collisions and are sorted by the
 * collider's tag; each hit lowers actualHP, and RefreshHP stores the new fraction for
 * EnemyHPController to ease the bar toward on later steps. CheckHP schedules EnemyDefeat once
 * health reaches zero, which spawns effects and drops and adds to PlayerScript's static experience
 * and score. Start must run before FixedUpdate, because it sizes MaxHP from the player level and
 * finds the player by tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles half a second apart
/// when within rangeAttack, and takes a different amount of damage per tag. The check flags are
/// per enemy, except faceLeft and enemyDefeated: those are static, so every instance of this
/// script reads and writes the same facing and defeat state.
/// </summary>
public class E08V3IScript : MonoBehaviour {
    /// <summary>
    /// Found in Start by the "Player" tag and read on every FixedUpdate, so a scene with no object
    /// carrying that tag throws on the first step.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    [Header("Enemy Stats")]
    public float MaxHP = 7;
    public float actualHP;
    public float enemySpeed = 4.5f;

    [Header("Enemy Ranges")]
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    [Header("Enemy Drops")]
    private float inicialSpeed = 2;
    /// <summary>
    /// Rate for the bar's MoveTowards: 100 times deltaTime, so at a 0.02 s step the fill can move 2
    /// units, more than its whole 0–1 range, and reaches its target in a single step.
    /// </summary>
    private float speed = 100;
    /// <summary>
    /// Step counter driven by RandomizeDrop; EnemyDefeat spawns the orb only while it equals 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns a recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    [Header("Enemy Data")]
    public float playerPos;

    [Header("Enemy Checks")]
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack is true for 0.1 s after a hit and blocks both chasing and every non-gatling
    /// hit. EnemyKnockBack stays true for 0.3 s and gates only "BulletGatlingun" hits.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    [Header("Enemy Effects")]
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
    /// Base damage per bullet, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]
    Vector2 enemyPosition;

    // Start is called before the first frame update   
    void Start() {
        // This call changes the global physics settings, so it affects layers 9 and 10 for every
        // object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        
        // Must run before actualHP is set, so the enemy starts at the level-scaled maximum.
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
        
        // After these steps the fill is actualHP / MaxHP, which is 1, and RefreshHP also sets the
        // target to 1, so the bar does not animate on the first step.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate() {
        // The horizontal checks come first, so vertical steps happen only when the x values are
        // exactly equal. For example, a player at (3,5) and an enemy at (5,0) give (4,0) and the
        // left animation, even though the player is mostly above.
        if(player.position.x < transform.position.x){
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }else if(player.position.x > transform.position.x){
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }else if(player.position.y < transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }else if(player.position.y > transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }else if(player.position.x == transform.position.x){
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }else if(player.position.y == transform.position.y){
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // While PlayerScript.ToEvent is nonzero, none of these branches run, and the animator
        // keeps its previous direction flags.
        if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0){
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

        // Distance is measured from the rigidbody position, which is also where the chase starts
        // from.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack){
            enemySpeed = 0;
        }else if(!EnemyOnKnockBack){
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // MoveTowards never overshoots the target. At 4.5 speed and a 0.02 s step, the enemy moves
        // 0.09 units toward the player. The !Attack condition keeps the enemy still for the whole
        // 3 s CanAttack cycle.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0){
            Vector2 follow = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, follow, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if(playerPos < rangeClose){
            enemySpeed = 0;
        }else{
            enemySpeed = 4.5f;
        }

        if(Attack){
            enemySpeed = 0;
        }

        if(!Attack){
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);
        
        EnemyMaxHPtext.text = MaxHP.ToString();
        
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the default ranges (rangeAttack 1.5 below rangeClose 2), the last branch catches
        // every case the first two miss. OnRange is therefore true only within 1.5 units while no
        // event is running.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0){
            OnRange = true;
        }else if(playerPos > rangeAttack){
            OnRange = false;
        }else if(playerPos < rangeClose){
            OnRange = false;
        }

        // The sprite faces left at x scale 1 and is mirrored at -1. The canvas x scale flips sign
        // along with it. Nothing changes when the x values are equal.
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

        // Starts another RandomizeDrop on every step. Only coroutines that begin while i is 0 do
        // anything; those started while i is 1 or 2 end at once.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }

    void Attacking(){
        // The first projectile fires at once, and Invoke fires the second 0.5 s later. Invoke
        // finds SpawnProjectil by its name as a string, so renaming that method silently stops the
        // second shot. Attack stays true for 3 s, which limits the enemy to one pair of shots per
        // cycle.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0){
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Sets CanMove back after 0.5 s and clears Attack 2.5 s after that, 3 s after the shots.
    /// </summary>
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts at i 0 sets i to 1 after 1 s, to 2 after another second, and back to 0 two
    /// seconds later. The orb can therefore drop only if death lands in the last two seconds of a
    /// four-second cycle.
    /// </summary>
    IEnumerator RandomizeDrop(){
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

    private void OnTriggerEnter2D(Collider2D col) {
        // Gatling hits place their particles at the bullet's position and are gated by the longer
        // 0.3 s flag; every other tag uses PointImpact and the 0.1 s flag.
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack){
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied before CheckHP, so the death check sees the new value.
            // OutOfKnockBack sets both flags before its first wait, so a second hit in the same
            // frame is already blocked.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Grenade (20) and splash (18) damage are fixed and ignore the player level.
        if(col.tag == "Grenade" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && !EnemyOnKnockBack){
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP(){
        // Example at player level 5: PLDamage is 10.5 and MaxHP is 53, so a plain bullet leaves
        // 42.5, a fill fraction of about 0.80.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG(){
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS(){
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb(){
        // "BulletB" and "BulletC" deal the same amount, PLDamage plus 5; D and E add 6 and 7.
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc(){
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd(){
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe(){
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP(){
        // EnemyDefeat runs 0.1 s later through Invoke by name. For that same 0.1 s, the knockback
        // flags block further hits, so a single hit that kills schedules just one defeat.
        enemyDefeated = false;
        if(actualHP <= 0){
            Invoke("EnemyDefeat", 0.1f);
        }else{
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage){
        // Only stores the target; the bar itself moves in EnemyHPController on the next step.
        actualState = healthPercentage;
    }

    void EnemyHPController(){
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // These clamps run after the fraction has been passed to RefreshHP, so an overkill hit can
        // send a negative target, which Image.fillAmount clamps to 0.
        if(actualHP >= MaxHP){
            actualHP = MaxHP;
        }
        if(actualHP < 0){
            actualHP = 0;
        }
    }

    public void EnemyDefeat(){
        // Unity delays Destroy until the end of the frame, so the spawns and score updates below
        // still run and can read this object's transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2){
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1){
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    void EnemyMaxHP(){
        PLD = PlayerScript.PlayerLevel;
        // Level 1 gives PLDamage 2.5 and leaves MaxHP at its set value. Level 10 gives 20.5, so
        // MaxHP becomes 21 × 3 + 20 = 83.
        PLDamage = (PLD * 2 + 1) - 0.5f;
        if(PlayerScript.PlayerLevel == 5){
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if(PlayerScript.PlayerLevel == 10){
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if(PlayerScript.PlayerLevel == 15){
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if(PlayerScript.PlayerLevel == 20){
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if(PlayerScript.PlayerLevel == 25){
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
    }

    /// <summary>
    /// Hits from other tags are blocked for the first 0.1 s, and gatling hits for the full 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack(){
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy(){
        // Each hit shows a tint for 0.1 s, then a partly transparent frame for 0.1 s, then full
        // white.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    void OnDrawGizmos(){
        // Draws only the vision, close and attack ranges in the editor; rangePersecution is not
        // drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
