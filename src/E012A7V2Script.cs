/*
 * Controls a single ranged enemy in a 2D Unity scene. At Start it sets MaxHP from the player's
 * level and a full health bar. Every physics step it updates the bar, chases the player within
 * rangePersecution, turns to face them and begins a two-shot attack when they come within
 * rangeAttack. Trigger hits pick a damage amount by tag, then CheckHP either plays a hurt sound or
 * schedules EnemyDefeat, which spawns drops and rewards the player's static counters. Timing lives
 * in coroutines that share the Attack and knockback flags and the counter i, and the static
 * faceLeft and enemyDefeated are shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A7V2Script : MonoBehaviour
{
    //--------------- OTROS -------------
    public float MaxHP = 7f;

    /// <summary>
    /// Filled by tag lookup in Start, which replaces any serialized value.
    /// </summary>
    [SerializeField] private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    private int i;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //----------- AI --------------

    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;

    /// <summary>
    /// A recovery pickup spawns on defeat only when this equals exactly 1; this class never assigns
    /// it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    private float speed = 100f;
    /// <summary>
    /// Clamped to 0..MaxHP once per physics step by EnemyHPController, not at the moment damage is
    /// applied.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Holds a distance, not a position: world units from the player to the rigidbody, recomputed
    /// every physics step.
    /// </summary>
    public float playerPos;

    //--------------Logica ------------------
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Stays true for 0.3 s after a hit and is the only gate on BulletGatlingun hits.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    //-------------- Spawn ----------------
    public Transform EnDefPartic;
    /// <summary>
    /// Hit particles spawn here for every tag except BulletGatlingun, which uses the bullet's own
    /// transform.
    /// </summary>
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //---------------- Prefab ---------------
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //-------------- Sound ----------------
    public AudioSource audioSource;

    public AudioClip soundDamage;

    //------------ Character and Level ------------
    private Transform colPos;
    public float PLD;
    public float PLDamage;

    //-------------- UI ----------------
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target ratio actualHP / MaxHP that the bar moves toward; RefreshHP sets it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    //-------------------------------------------- SCRIPT ------------------------------------
    //-----------------------------------------------------------------------------------------
    void Start()
    {
        Physics2D.IgnoreLayerCollision(9, 10, true);

        EnemyMaxHP();
        actualHP = MaxHP;

        // Replaces any serialized rigidbody with the one on this object.
        rb2D = GetComponent<Rigidbody2D>();
        // Rebuilding the position from a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2 (transform.position.x, transform.position.y);

        // Each enemy resets its own flags here. enemyDefeated is static, so it is shared by every
        // instance and each new enemy resets it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Start needs an object tagged Player to exist; otherwise .transform throws and the rest
        // of Start is skipped.
        player = GameObject.FindGameObjectWithTag ("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP (actualHP / MaxHP);
    }

    //-----------------------------------------------------------------------------------------
    void FixedUpdate()
    {
        //----------------------------- AI -------------------------------------

        EnemyMaxHPtext.text = MaxHP.ToString ();
        // Moves the bar and clamps actualHP before this step's distance checks.
        EnemyHPController ();

        // The health canvas is placed 1 unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance (player.position, rb2D.position);

        // Speed for this step's chase: 0 while knocked back, 3 units per second otherwise.
        if (EnemyOnKnockBack == true) {
            enemySpeed = 0f;
        }
        else if(EnemyOnKnockBack == false) {
            enemySpeed = 3f;
        }

        // Chasing needs all four conditions: within rangePersecution, no knockback, no active
        // attack cycle and PlayerScript.ToEvent at 0. MoveTowards stops at the target, so a 0.02 s
        // step at speed 3 moves 0.06 units.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) {
            Vector2 targetPos = new Vector2 (player.position.x, player.position.y);
            Vector2 nextPos = Vector2.MoveTowards (rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition (nextPos);
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }else{
            enemySpeed = 2.5f;
        }


        // OnRange turns on when closer than rangeAttack with ToEvent 0 and off when farther. The
        // third branch is reached only when closer with ToEvent nonzero, and clears OnRange only
        // inside rangeClose. Example: distance 1.5 with ToEvent 1 matches nothing, so the previous
        // value stays.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {
            OnRange = true;
        }else if(playerPos > rangeAttack){
            OnRange = false;
        }else if(playerPos < rangeClose){
            OnRange = false;
        }


        //-------Modificar la transform del Enemigo y su Rotacion de Vida
        if (player.position.x < transform.position.x) {
            transform.localScale = new Vector3 (1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
        }else if(player.position.x > transform.position.x){
            transform.localScale = new Vector3 (-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3 (-0.2f, 0.2f, 1f);
        }

        //--------------------------------------------------------------------------------
        //---------------------------- ATTACK ------------------------------------
        Attacking ();

        // A new RandomizeDrop starts on every physics step; copies that begin with i not at 0 end
        // immediately.
        StartCoroutine (RandomizeDrop());

        int cRandom = Random.Range (0, RandomDrop.Length);
    }

    //-------------- RANDOMIZE DROP ------------
    IEnumerator RandomizeDrop()
    {
        // Starting from i at 0, sets i to 1 after 1 s, to 2 after one more second and back to 0
        // after 2 s more, so i is 2 for the last half of a 4 s cycle. Several copies started
        // during the first second run at once, each writing i on its own schedule.
        if (i == 0) {
            yield return new WaitForSeconds (1f);
            i = 1;
            if (i == 1) {
                yield return new WaitForSeconds (1f);
                i = 2;
                if (i == 2) 
                {
                    yield return new WaitForSeconds (2f);
                    i = 0;
                }
            }
        }
    }

    //---------------------ATTACK ---------------------
    void Attacking()
    {
        // Setting Attack first keeps later steps from starting another cycle. One projectile fires
        // now and one 0.5 s later, and CanAttack ends the cycle.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {
            Attack = true;
            CanMove = false;
            Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke ("SpawnProjectil", 0.5f);
            StartCoroutine (CanAttack ());
        }
    }

    /// <summary>
    /// Uses ProjectilSpawn's position and rotation at the moment it runs, not at the moment the
    /// attack began.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate (ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds (0.5f);

        CanMove = true;

        yield return new WaitForSeconds (2.5f);

        Attack = false;
    }

    //--------- ON COLLIDER WITH OTHER OBJECT -------------
    void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyKnockBack lasts 0.3 s, so gatling hits land at most once per 0.3 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false) {

            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Damage comes before CheckHP so the check sees the new health.
            DownHP ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack ());
            StartCoroutine (ChangeColorEnemy ());
        }

        // Non-gatling tags are blocked only during the 0.1 s EnemyOnKnockBack window. Bullet takes
        // PLDamage, BulletB to BulletE take PLDamage plus 12, 9, 7 or 5, and Grenade and Splash
        // take a flat 25 or 22.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "Grenade" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS ();
            CheckHP ();

            StartCoroutine (OutOfKnockBack());
            StartCoroutine (ChangeColorEnemy ());

        }

    }        

    //------------ DAÑOS QUE RECIBE EL ENEMY ----------
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade damage ignores level: against the level 5 MaxHP of 45 it removes 25, about 56%
        // of the bar.
        actualHP = actualHP - 25f;
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 22f;
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // At level 5, 10.5 + 12 = 22.5, half of a 45 MaxHP.
        actualHP = actualHP - (PLDamage + 12f);
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP (actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP (actualHP / MaxHP);
    }

    //-------------- CheckHP -------------
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0) {
            // EnemyDefeat is called by its name string after 0.1 s, so renaming it breaks defeat
            // silently.
            Invoke ("EnemyDefeat", 0.1f);
        }else{
            audioSource.clip = soundDamage;
            audioSource.Play ();
        }

    }

    //----------------- HP ---------------
    public void RefreshHP(float healthPercentage)
    {
        // Stores only the target; EnemyHPController moves the bar toward it each physics step.
        actualState = healthPercentage;
    }

    /// <summary>
    /// Runs once per FixedUpdate: it moves the bar fill toward actualState, then clamps actualHP
    /// into 0..MaxHP. Example: actualHP of -5.5 becomes 0 here, while the negative ratio already
    /// stored in actualState is left as it is.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP) {
            actualHP = MaxHP;
        }

        if (actualHP < 0f) {
            actualHP = 0f;
        }
    }

    //------------- ENEMY DEFEAT --------------------
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the drops and rewards below still run.
        Destroy (gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only when RandomizeDrop has i at 2 at this moment.
        if (i == 2) {
            Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1) {
            Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Every defeat adds 25 to PlayerScript.LevelExp and 30 to LevelPoints.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 25f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 30f;
    }

    //----------------- MAX HP ENEMY -------------
    void EnemyMaxHP()
    {
        // PLDamage = 2 * level + 0.5. MaxHP is set only when the level is exactly 5, 10, 15, 20 or
        // 25, and other levels keep the serialized value (default 7).
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD + PLD + 1 - 0.5f;

        // Level 5: PLDamage 10.5, MaxHP = (10.5 + 0.5) * 3 + 12 = 45.
        if (PlayerScript.PlayerLevel == 5f) {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 12f;
        }

        if(PlayerScript.PlayerLevel == 10f){
            MaxHP = ((PLDamage + 0.5f) * 3f) + 10f;
        }

        if (PlayerScript.PlayerLevel == 15f) {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 9f;
        }

        if (PlayerScript.PlayerLevel == 20f) {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 7f;
        }

        if (PlayerScript.PlayerLevel == 25f) {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 6f;
        }
    }

    //------------------ KNOCKBACK ----------------------

    IEnumerator OutOfKnockBack()
    {
        // A hit opens two windows: EnemyOnKnockBack for 0.1 s, which stops the chase and most hit
        // tags, and EnemyKnockBack for 0.3 s in all, which stops gatling hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds (0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds (0.2f);
        EnemyKnockBack = false;
    }

    //-------------- CHANGE COLOR ENEMY --------------------

    IEnumerator ChangeColorEnemy()
    {
        // Flash sequence: tinted for 0.1 s, partly transparent white for 0.1 s, then opaque white.
        Color ColorYellow = new Color (1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = ColorYellow;
        yield return new WaitForSeconds (0.1f);
        Color ColorTransparency = new Color (1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ColorTransparency;
        yield return new WaitForSeconds (0.1f);
        Color ColorNormal = new Color (1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorNormal;
    }

    //--------- WHO ENEMY VISION ------
    void OnDrawGizmos()
    {
        // Draws editor circles for rangeVision, rangeClose and rangeAttack, but not for
        // rangePersecution.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere (transform.position, rangeVision);
        Gizmos.DrawWireSphere (transform.position, rangeClose);
        Gizmos.DrawWireSphere (transform.position, rangeAttack);
    }
}
