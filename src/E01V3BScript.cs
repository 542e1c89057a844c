/*
 * Adds itself to StageTimeScript.NoEnemiesOnField in Start and removes itself again in
 * EnemyDefeat, which also grants experience and score and may spawn an orb and a recovery pickup.
 * On each physics step it reads the player's distance and position to move, set OnRange and flip
 * the sprite, and it eases the HP bar toward a target ratio. Trigger contacts with bullet, grenade
 * or splash tags subtract a fixed amount per tag. CheckHP then either plays the damage sound or
 * schedules the defeat 0.1 s later, while two coroutines open a short hit-immunity window and
 * flash the sprite. MaxHP is chosen once from PlayerScript.PlayerLevel before current HP is
 * filled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Drone enemy that chases the player inside rangePersecution, faces them, and shows a world-space
/// HP bar. Each drone keeps its own state flags: its knockback or attack blocks movement and hits
/// only for itself. faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E01V3BScript : MonoBehaviour
{
    private Transform player;
    private float inicialSpeed = 2f;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Rate of the fill bar, not of movement: EnemyHPController moves fillAmount by speed times
    /// Time.deltaTime per call. Inside FixedUpdate that is the fixed step, so with a 0.02 s step
    /// the limit is 2, which is more than the whole 0 to 1 range, and the bar reaches its target in
    /// one call.
    /// </summary>
    private float speed = 100f;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Drop cycle counter advanced by RandomizeDrop; EnemyDefeat spawns the orb only while it
    /// equals 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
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
    /// <summary>
    /// Transform of the last Gatling bullet that hit, used for the position and rotation of its hit
    /// particles.
    /// </summary>
    private Transform colPos;
    /// <summary>
    /// Copy of PlayerScript.PlayerLevel taken in Start.
    /// </summary>
    public float PLD;
    public float PLDamage;

    // Implement HP UI
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill ratio (actualHP / MaxHP) written by RefreshHP; the bar's fillAmount trails it in
    /// EnemyHPController.
    /// </summary>
    private float actualState;

    /// <summary>
    /// CanvasE is moved on every physics step to one unit above CanvasPos.
    /// </summary>
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // The shared count goes up here and goes down in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField=StageTimeScript.NoEnemiesOnField+1;
        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it and before the ratio below divides by it;
        // EnemyMaxHP always leaves it at 42 or more, so the division is never by zero.
        EnemyMaxHP();

        // This setting is global to the 2D physics world, so every instance repeats the same call
        // with the same effect.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Replaces any Rigidbody2D assigned in the Inspector with the one on this object.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // A GameObject tagged Player must exist when Start runs; otherwise the lookup returns null
        // and reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Sets the bar directly to the starting ratio, which is 1 because actualHP was just set to
        // MaxHP, and the RefreshHP call below makes that the target too, so the first
        // EnemyHPController call has nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Order on each step: HP label and bar, canvas placement, distance, chase, OnRange, facing,
    /// then a new drop-cycle coroutine.
    /// </summary>
    private void FixedUpdate()
    {
         animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Measured from the rigidbody, not the transform; every range check below compares against
        // this one value.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // Chases only while all four hold: within rangePersecution, not in knockback, not
        // attacking, and PlayerScript.ToEvent is 0.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent==0) // punya kemampuan melacak  player
        {

            Vector2 playerpos = new Vector2(player.position.x, player.position.y);
            // MoveTowards never overshoots: at speed 2.5 with a 0.02 s step the drone advances at
            // most 0.05 units, or stops on the player's point if it is closer than that.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerpos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);//Decerital when player is found

        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // OnRange turns true below rangeAttack only while ToEvent is 0, and false beyond
        // rangeAttack. When ToEvent is nonzero and the distance lies from rangeClose up to
        // rangeAttack, or when the distance is exactly rangeAttack, no branch runs and OnRange
        // keeps its last value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent==0)//Indentify player and Shoot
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

        // A player to the left keeps x scale 1 and sets the shared faceLeft; a player to the right
        // mirrors the body with -1. The canvas x scale takes the same sign. When the x positions
        // are equal, neither branch runs and the last facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        // A new RandomizeDrop coroutine starts on every physics step; a run that begins while i is
        // nonzero ends at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent==0)
        {

            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {


        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that finds i at 0 sets it to 1 after 1 s, to 2 after another 1 s, and back to 0 after
    /// 2 s more; each nested check always passes because it tests the value just assigned.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each damaging tag follows the same order: hit particles, HP subtraction with RefreshHP,
    /// CheckHP, then the knockback and color coroutines. Gatling hits are gated by EnemyKnockBack
    /// (0.3 s) and spawn particles at the bullet, while all other tags are gated by
    /// EnemyOnKnockBack (0.1 s) and use PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            // Create(Hit Effect)
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Enemy Damage
            DownHP();


            CheckHP();
            // Knockback starts after the damage, so the hit that opens the window still counts,
            // and later hits are refused until the matching flag clears.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHP();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPb();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPc();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPd();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPe();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPG();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPS();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }

 // Enemy Damage
    public void DownHP()
    {
        // Damage per tag: Bullet and BulletGatlingun 22, Grenade 28, Splash 25, BulletB 31,
        // BulletC 40, BulletD 47, BulletE 52. The ratio is taken before EnemyHPController clamps
        // HP, so it can drop below 0: MaxHP 42 hit twice by Bullet goes 42, 20, then -2, a ratio
        // of about -0.05.
        actualHP = actualHP - 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 31;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 40;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 47;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 52;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // Zero counts as defeated; the defeat runs through Invoke after 0.1 s, and any HP above
        // zero plays the damage clip on audioSource instead.
        if (actualHP <= 0)//Decide if you survive or not

        {
            Invoke("EnemyDefeat", 0.1f);



        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {
        // Stores only the target; the visible bar changes later, when EnemyHPController runs.
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        // HP is clamped to the range 0 to MaxHP here once per physics step, not at the moment
        // damage is applied.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // controlling hp bar state
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            // if HP is larger than your maximum HP
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            // if HP is lower than 0
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy only marks the object, and Unity removes it after the current frame's update, so the
    /// lines after it still run and can read this object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        //Delete Enemy
        Destroy(gameObject);

        //Instantiate PS
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Spawn Orbe
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery pickup spawns only when DropRecovery is exactly 1.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat grants 15 experience and 10 score, then decrements the shared count raised
        // in Start.
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 10;
        StageTimeScript.NoEnemiesOnField=StageTimeScript.NoEnemiesOnField-1;
    }

    private void EnemyMaxHP()
    {
        // Only the exact levels 5, 10, 15, 20 and 25 map to 42, 47, 52, 57 and 62; any other
        // level, such as 7 or 30, falls to the else branch and gets 42.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 42;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 47;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62;
        }
        else
        {
            MaxHP = 42;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s in total. Overlapping
    /// runs each clear the flags on their own schedule.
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
    /// Tints the sprite pale yellow for 0.1 s, then white at about 71% alpha for 0.1 s, then
    /// restores opaque white, 0.2 s in all.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        //Effect Damage
        Color yellowColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellowColor;
        yield return new WaitForSeconds(0.1f);
        Color transparentColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = transparentColor;
        yield return new WaitForSeconds(0.1f);
        Color whiteColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = whiteColor;
    }

    /// <summary>
    /// Draws four green wire circles at rangeVision, rangeClose, rangeAttack and rangePersecution
    /// so the ranges can be sized in the Scene view; rangeShoot is not drawn.
    /// </summary>
    void OnDrawGizmos()//Edit scenes detail, limited off chase and shoot
    {

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
