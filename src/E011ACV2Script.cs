/*
 * Drives one enemy per object through Unity's callbacks. Start scales its maximum HP from the
 * player's level, adds it to the stage's enemy count and fills its HP bar. FixedUpdate then runs
 * every physics step: it eases the bar toward the stored health fraction, moves the body toward
 * the player, settles whether the player is in shooting range, flips the sprite and canvas, and
 * may open a volley. OnTriggerEnter2D turns each hit into damage, a CheckHP call and the knockback
 * and flash coroutines, whose flags gate both movement and further hits. Health at zero schedules
 * EnemyDefeat by name, which spawns effects and pickups, pays the player and lowers the enemy
 * count again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles 0.5 s apart when
/// within rangeAttack, and loses a fixed amount of HP per hit tag. Its faceLeft and
/// enemyDefeated flags are static, so every instance of this class shares them.
/// </summary>
public class E011ACV2Script : MonoBehaviour
{
    /// <summary>
    /// Cached in Start from the object tagged Player; every distance and facing check in
    /// FixedUpdate reads it.
    /// </summary>
    private Transform player;
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 5f;
    [SerializeField]
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Damage methods subtract from this, and EnemyHPController clamps it to 0..MaxHP on the next
    /// physics step, so it can be briefly negative between a hit and that step.
    /// </summary>
    public float actualHP;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for easing the HP bar, multiplied by the step time: with a 0.02 s fixed step that is 2
    /// per step, more than the bar's whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat spawns the orb only when
    /// it is 2 at that moment.
    /// </summary>
    int i = 0;

    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Distance from the player to the body in world units, refreshed every physics step and
    /// compared against the range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// True from the start of a volley until CanAttack clears it 3 s later; while it is set the
    /// enemy neither pursues nor starts another volley.
    /// </summary>
    public bool Attack;

    public static bool faceLeft;

    public bool OnRange;

    /// <summary>
    /// These flags are reset in every instance's Start; a newly spawned enemy clears only its own
    /// knockback and attack state (the static enemyDefeated is cleared for all).
    /// </summary>
    public static bool enemyDefeated = false;
    /// <summary>
    /// True for 0.1 s after a hit; it stops pursuit and blocks every hit tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack = false;
    /// <summary>
    /// True for 0.3 s after a hit; only the BulletGatlingun branch checks it, so that tag is locked
    /// out three times as long.
    /// </summary>
    public bool EnemyKnockBack = false;
    public bool CanMove = true;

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

    /// <summary>
    /// Transform of the last BulletGatlingun collider, used only to place that hit's particles.
    /// </summary>
    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill for the HP bar as a fraction of MaxHP; RefreshHP writes it and EnemyHPController
    /// moves the bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    /// <summary>
    /// EnemyMaxHP has to run before actualHP is set, so the enemy starts at the level-based maximum
    /// rather than the serialized one.
    /// </summary>
    private void Start()
    {
        // Paired with the decrement at the end of EnemyDefeat.
        StageTimeScript.NoEnemiesOnField++; //Increase the number of current enemies on field

        // The ignore setting is global to the 2D physics world, so one call covers every object on
        // those two layers, and the same call from other enemies changes nothing.
        Physics2D.IgnoreLayerCollision(9, 10, true); //Ignore the collision in X axis between the player and enemy

        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // An object tagged Player must exist when Start runs; FindGameObjectWithTag returns null
        // otherwise, and reading its transform then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Right after the reset above this is 1, and RefreshHP stores the same value as the
        // target, so the bar starts full with nothing left to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Runs once per physics step, so Time.deltaTime here is the fixed step length. The order
    /// matters: OnRange is settled before Attacking reads it in the same step.
    /// </summary>
    void FixedUpdate()
    {

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);


        //PURSUE PLAYER
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Pursuit speed is 0 during knockback and 3 otherwise; the pursuit block below requires no
        // knockback, so whenever it moves the step uses 3.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Pursuit happens only inside rangePersecution, outside knockback, between volleys and
            // while PlayerScript.ToEvent is 0. MoveTowards never overshoots: at 3 units/s and a
            // 0.02 s step the body advances 0.06 units, or lands exactly on the player if it is
            // closer than that.
            Vector2 targetPostion = new Vector2(player.position.x, player.position.y);
            Vector2 enemyMovement = Vector2.MoveTowards(rb2D.position, targetPostion, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemyMovement);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        //ON RANGE WEAPON AREA TO SHOOT
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // The first branch wins whenever the player is closer than rangeAttack and ToEvent is
            // 0, even inside rangeClose (at 0.5 units it still sets true). The rangeClose branch
            // is reached only when ToEvent is nonzero, and at exactly rangeAttack no branch runs,
            // so OnRange keeps its last value.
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

        //TURN FACE IF PLAYER FACE LEFT ANIMATION
        if (player.position.x < transform.position.x)
        {
            // A player on the left gives scale x 1 and a player on the right gives -1, with the
            // canvas x scale taking the same sign. At equal x neither branch runs and the last
            // facing is kept. faceLeft is static, so whichever enemy of this class runs last in a
            // step sets it for all of them.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking();
        // A new RandomizeDrop coroutine starts on every physics step; only runs that begin while i
        // is 0 do anything.
        StartCoroutine(RandomizeDrop());
        int RandomNumber = UnityEngine.Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// Opens a volley: one projectile now and a second through Invoke 0.5 s later. CanAttack then
    /// clears the lock after 3 s, so volleys come at most every 3 s and the enemy stands still in
    /// between.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by its string name, so renaming SpawnProjectil silently
            // drops the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    }

    /// <summary>
    /// Uses ProjectilSpawn's pose at the moment it fires, which differs from the first shot's if
    /// the enemy has flipped in the meantime.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Waits 0.5 s and sets CanMove, then waits 2.5 s more and clears Attack, 3 s in total from the
    /// volley.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f); //Time to stop the enemy movement when attack
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run started while i is 0 sets it to 1 after one second, to 2 one second later, and back to
    /// 0 two seconds after that. Runs started on later steps while i is still 0 make the same
    /// writes, offset in time.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {

            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each branch matches one tag and runs the same sequence: particles, that tag's damage method,
    /// CheckHP, then the knockback and flash coroutines. StartCoroutine runs OutOfKnockBack up to
    /// its first yield at once, so the knockback flags are already set when this method returns.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        // DETECT IF HAS BEEN SHOT BY MACHINEGUN
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // This tag places particles at the bullet and is gated by the 0.3 s EnemyKnockBack
            // flag; every other tag uses PointImpact and the 0.1 s flag.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY HANDGUN
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GATLING
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY SHOTGUN
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY METHAMPHETAMINE
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY SNIPER RIFLE
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GRENADE
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GRENADE
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


        if (col.tag == "Player" && PlayerScript.OnHG != 0)
        {
            
        }
    }

    public void DownHP()
    {
        // Damage is fixed per tag: 20 here, 22 for BulletB and Splash, 25 for Grenade, 31 for
        // BulletC, 38 for BulletD and 43 for BulletE. With MaxHP 26 at level 5, one Bullet hit
        // leaves 6 and sets the bar target to 6/26, about 0.23.
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 31;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 38;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 43;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, defeat is scheduled 0.1 s ahead through Invoke by name, so renaming
    /// EnemyDefeat breaks it without a compile error. A hit that leaves HP above zero plays the
    /// damage sound instead.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }

    }

    /// <summary>
    /// Only stores the target; the bar itself moves in EnemyHPController on the next physics step.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Eases the bar toward actualState, then clamps actualHP to 0..MaxHP. A second Bullet hit at
    /// level 5 takes HP from 6 to -14, which is stored as 0 here.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns and score updates after it still
    /// run in this call.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if RandomizeDrop's counter is 2 at this moment.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Exact float comparison: only a DropRecovery of exactly 1 spawns the recovery pickup.
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Every defeat adds 15 experience and 12 points to the player's static totals.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;
        StageTimeScript.NoEnemiesOnField--; //Decrease the number of current enemies on field
    }

    /// <summary>
    /// Sets MaxHP only at player levels exactly 5, 10, 15, 20 or 25 (26, 29, 38, 43 and 51). At any
    /// other level MaxHP keeps its serialized value, which defaults to 7.
    /// </summary>
    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;

        // Computes 2 × level + 1 − 0.5, so level 10 gives 20.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;


        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = 26;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = 29;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = 38;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = 43;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = 51;
        }
    }

    /// <summary>
    /// Both flags are set at once. EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after a
    /// further 0.2 s.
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

    /// <summary>
    /// Flashes the sprite for 0.2 s and always ends on opaque white, whatever color it had before.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f); //yellow
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f); //transparent
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f); //white
    }

    /// <summary>
    /// Wire circles for rangeVision, rangeClose and rangeAttack around the enemy, drawn in the
    /// editor only.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
