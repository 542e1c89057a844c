/*
 * Drives one ranged enemy. Each physics step it finds which side the player is on, sets the
 * matching walk animation, chases inside rangePersecution, faces the player, and within
 * rangeAttack fires two projectiles half a second apart with a three-second cooldown. Hit points
 * scale with PlayerScript.PlayerLevel at start. Tagged bullet, grenade and splash triggers
 * subtract damage, flash the sprite and block further hits briefly. RefreshHP only records a
 * target fraction, which EnemyHPController eases the bar toward. At zero HP, defeat follows 0.1
 * seconds later: particles, possible drops, and experience and score added to PlayerScript's
 * static totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E09V3Script : MonoBehaviour
{

    /// <summary>
    /// Found by the Player tag in Start and read every step for distance and direction.
    /// </summary>
    private Transform player;
    /// <summary>
    /// The default 7 is replaced in EnemyMaxHP only at player levels 5, 10, 15, 20 and 25; any
    /// other level keeps the inspector value.
    /// </summary>
    public float MaxHP = 7.00f;
    public float enemySpeed = 5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    /// <summary>
    /// Walked 0, 1, 2 and back to 0 by RandomizeDrop; EnemyDefeat drops an orb only if it is 2 at
    /// that moment.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;


    public float playerPos;
    /// <summary>
    /// Static, so every instance shares it and it holds whichever enemy wrote it last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;

    /// <summary>
    /// EnemyOnKnockBack guards most hit tags and stops chasing for 0.1 s; EnemyKnockBack guards
    /// Gatling hits for 0.3 s. Both are set by OutOfKnockBack.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;


    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Fill rate of the HP bar per second; at 100 and a 0.02 s step, the bar moves up to 2 per
    /// step, so any change across its 0 to 1 range completes in one step.
    /// </summary>
    private float speed = 100f;



    /// <summary>
    /// PLD copies the player level, and PLDamage = 2 × level + 0.5 is the base hit damage; for
    /// example, level 5 gives 10.5.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;

    /// <summary>
    /// Target fill fraction written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    public Text EnemyMaxHPtext;

	private void Start() {
        // Turns off 2D collisions between layers 9 and 10 for the whole physics world, not just
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP = MaxHP so that HP starts at the level-scaled maximum.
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
        // Each later assignment replaces the one before, so the bar starts at actualHP / MaxHP,
        // which is 1 because HP was just set to MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

	[SerializeField]
    private Vector2 enemyPosition;
	private void FixedUpdate() {
        // Picks a one-unit step toward the player, horizontal first. The vertical branches run
        // only when the x positions are exactly equal, and the equality branches leave
        // enemyPosition at the current position.
        if (player.position.x < transform.position.x) {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y); }
        else if (player.position.x > transform.position.x) {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y); }
        else if (player.position.y < transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1); }
        else if (player.position.y > transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1); }
        else if (player.position.x == transform.position.x) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y); }
        else if (player.position.y == transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y); }

        // Sets one direction flag, and only while PlayerScript.ToEvent is 0; otherwise, or when
        // enemyPosition equals the current position, the previous flags stay as they were.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0) {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0) {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0) {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0) {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack) {
            enemySpeed = 0f;
        } else if(!EnemyOnKnockBack) {
            enemySpeed = 5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase runs only when the enemy is not knocked back, so enemySpeed is 5 from the
        // check above, and MovePosition steps the rigidbody up to 5 units per second toward the
        // player's current position.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newPunto = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPunto);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 5f;
        }

        // After this step enemySpeed is 0 while Attack is true and 5 otherwise; the knockback
        // check rewrites it before the next chase.
        if(Attack)
        {
            enemySpeed = 0f;
        }
        if(!Attack)
        {
            enemySpeed = 5f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+ 1);


        // The last branch is reached only at exactly rangeAttack, or inside it while ToEvent is
        // non-zero. With the defaults rangeClose (2) exceeds rangeAttack (1.5), so it clears
        // OnRange there.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        } else if (playerPos > rangeAttack) {
            OnRange = false;
        } else if (playerPos < rangeClose) {
            OnRange = false;
            
        }
        // Flips the sprite by negating the x scale, and gives the canvas the matching sign; when
        // the x positions are equal, facing stays unchanged.
        if (player.position.x < transform.position.x) {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        } else if (player.position.x > transform.position.x) {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A new RandomizeDrop starts every physics step. Only those begun while i is 0 advance it,
        // each setting 1 after one second, 2 after two and 0 after four.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// Fires one projectile now and another 0.5 s later through SpawnProjectil. CanAttack then
    /// frees movement at 0.5 s and clears Attack at 3 s, so a new volley needs at least three
    /// seconds.
    /// </summary>
    void Attacking() {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0) {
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

    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Ends at once unless i is 0; the nested checks always pass because i was just set to the
    /// value they test.
    /// </summary>
    IEnumerator RandomizeDrop() {

        if(i == 0)
        {
            yield return new WaitForSeconds(1f);

            i = 1;

            if(i == 1)
            {
                yield return new WaitForSeconds(1f);

                i = 2;

                if( i == 2 )
                {
                    yield return new WaitForSeconds(2f);

                    i = 0;
                }

            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {

        // This check tests EnemyKnockBack, which stays set for 0.3 s, while the other tags test
        // EnemyOnKnockBack, which clears after 0.1 s. Gatling particles appear at the bullet's
        // transform instead of PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack) {

            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Every hit branch subtracts its damage, lets CheckHP choose between defeat and the damage
        // sound, then starts the hit window and the colour flash.
        if (col.tag == "Bullet" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// Subtracts PLDamage; at level 5 that is 10.5 against a MaxHP of 48, so five hits defeat the
    /// enemy.
    /// </summary>
    public void DownHP() {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade and splash damage are fixed at 25 and 26, whatever the player level.
    /// </summary>
    public void DownHPG() {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS() {
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// The weapon variants add fixed bonuses to PLDamage: +6 here, +9 for c and e, and +10 for d.
    /// </summary>
    public void DownHPb() {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc() {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd() {
        actualHP = actualHP - (PLDamage + 10);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe() {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, defeat runs 0.1 s later through Invoke; otherwise the damage clip plays.
    /// </summary>
    public void CheckHP() {
        enemyDefeated = false;
        if (actualHP <= 0) {
            Invoke("EnemyDefeat", 0.1f);
        } else {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only stores the fraction; the bar changes when EnemyHPController runs in the next
    /// FixedUpdate.
    /// </summary>
    public void RefreshHP(float healthPercentage) {
        actualState = healthPercentage;

    }

    /// <summary>
    /// Moves fillAmount toward actualState by up to deltaTime × 100, then clamps actualHP to 0 to
    /// MaxHP. The clamp runs after RefreshHP has already used the unclamped value.
    /// </summary>
    void EnemyHPController() {
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP) {
            actualHP = MaxHP;
        }
        if (actualHP < 0) {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particle, drop and reward lines below
    /// still run. Each defeat adds 18 experience and 16 score.
    /// </summary>
    public void EnemyDefeat() {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1 )
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 16;
    }
    /// <summary>
    /// MaxHP = 3 × (PLDamage + 0.5) plus an offset that falls from 15 at level 5 to 5 at level 25.
    /// For example, level 10 gives PLDamage 20.5 and MaxHP 3 × 21 + 10 = 73.
    /// </summary>
    void EnemyMaxHP() {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1f - 0.5f;

        if (PlayerScript.PlayerLevel == 5) {
            MaxHP = ((PLDamage + 0.5f) * 3) + 15;
        } if (PlayerScript.PlayerLevel == 10) {
            MaxHP = ((PLDamage + 0.5f) * 3) + 10;
        } if (PlayerScript.PlayerLevel == 15) {
            MaxHP = ((PLDamage + 0.5f) * 3) + 9;
        } if (PlayerScript.PlayerLevel == 20) {
            MaxHP = ((PLDamage + 0.5f) * 3) + 7;
        } if (PlayerScript.PlayerLevel == 25) {
            MaxHP = ((PLDamage + 0.5f) * 3) + 5;
        }
    }

    /// <summary>
    /// Overlapping hits start separate coroutines, so whichever reaches its clear step first ends
    /// the window early.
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
    /// The yellow tint holds for 0.1 s, then white at reduced alpha for 0.1 s, then opaque white;
    /// overlapping flashes interleave their writes.
    /// </summary>
    IEnumerator ChangeColorEnemy() {
        Color yellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);


        Color white = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = white;
        yield return new WaitForSeconds(0.1f);
        Color normal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = normal;
    }

    /// <summary>
    /// Editor-only wire circles showing rangeVision, rangeClose and rangeAttack around the enemy.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
