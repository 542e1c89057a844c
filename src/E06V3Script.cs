/*
 * Controls one enemy that shoots. At start its HP is derived from the player's level. Every
 * physics step it closes in on the player inside rangePersecution, faces them, and fires two
 * projectiles per attack when within rangeAttack. A bullet trigger deducts level-scaled damage,
 * starts a brief knockback that freezes the chase and blocks further hits, and flashes the sprite.
 * RefreshHP sets the fraction the HP bar eases toward, and on death the enemy leaves effects and
 * possibly loot, and credits PlayerScript's static experience and points. Movement and attacks
 * need PlayerScript.ToEvent to be 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E06V3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2, and only a value of 2 at defeat spawns the
    /// orb.
    /// </summary>
    int i;
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    [SerializeField] private float inicialSpeed = 2f;
    /// <summary>
    /// Maximum HP-bar fill change per second; at 100 the bar can cover its full 0 to 1 range within
    /// one physics step.
    /// </summary>
    [SerializeField] private float speed = 100f;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; each
    /// enemy keeps its own knockback and attack state.
    /// </summary>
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
    private Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Layer collision flags are global in Physics2D, so layers 9 and 10 stop colliding
        // everywhere in the scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Start needs an object tagged Player in the scene; without one the search yields null and
        // the transform access throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        // The line that read the bar's fill replaced actualState, so it is restored here, and the
        // bar and its target both begin at 1.
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //If Stop Persecution (Cane's law)---------------------------------------------------------------------------
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack){enemySpeed = 3f;}
        //------------------------------------------------------------------------------------------------------------
        //Cane's law-------------------------
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            // This local Vector2 shadows the playerPos distance field. Because Attack is checked,
            // the enemy holds its ground for the whole 3 s after a volley.
            Vector2 playerPos = new Vector2(player.position.x, player.position.y);
            // Inside FixedUpdate the step length is the fixed timestep, so at speed 3 and 0.02 s
            // the enemy advances at most 0.06 units and lands on the target without passing it.
            Vector2 nuevaPos = Vector2.MoveTowards(rb2D.position, playerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(nuevaPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else { enemySpeed = 3f; }
        //-----------------------------------
        //Check if Player is on Range----------------------------------------------------
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            // This branch runs only when the distance equals rangeAttack or ToEvent is not 0. If
            // ToEvent is not 0 and the distance lies between rangeClose and rangeAttack, OnRange
            // is left unchanged.
            OnRange = false;
        }
        //------------------------------------------------------------------------------
        //Check the side of the player etc.---------------------------------------------
        if (player.position.x < transform.position.x)
        {
            // With equal x positions neither branch runs, so the facing is kept. In both branches
            // the HP canvas's x scale matches the sign of the body's x scale.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        //------------------------------------------------------------------------------
        //Attacking------
        Attacking();
        //--------------
        //Spawn Loot----
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
        //--------------
    }
    /// <summary>
    /// One projectile fires immediately and a second after 0.5 s, called through Invoke by name.
    /// Attack stays true for 3 s through CanAttack, so volleys are at least 3 s apart.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            //Projectile Spawn----------------------------------------------------------------------------------------
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            //---------------------------------------------------------------------------------------------------------
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    //Cooldown-------------------------------------------------------------------------------------------------------
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    //---------------------------------------------------------------------------------------------------------------
    //Randomize the Loot---------------------------------------------------------
    IEnumerator RandomizeDrop()
    {
        // The counter advances 0 to 1 after 1 s, 1 to 2 after 1 s, and 2 to 0 after 2 s, giving a
        // 4 s cycle; a start while i is not 0 returns immediately.
        if (i == 0) { yield return new WaitForSeconds(1f); i = 1;
            if (i == 1){
                yield return new WaitForSeconds(1f); i = 2;
                if (i == 2){
                    yield return new WaitForSeconds(2f); i = 0;
                }
            }
        }
    }
    //---------------------------------------------------------------------------

    //Detect Bullet vs enemy-------------------------
    private void OnTriggerEnter2D(Collider2D col)
    {
        //Hit by Bullet------------------------------
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();    
            // The coroutine executes up to its first yield during this call, so EnemyKnockBack is
            // set before the method ends and bullets are ignored for 0.3 s.
            StartCoroutine(OutOfKnockBack());   
            StartCoroutine(ChangeColorEnemy());
        }
        //-------------------------------------
    }
    //Enemy HP Controller--------------------------------------------
    public void DownHP()
    {
        // At player level 10, PLDamage is 20.5 and MaxHP is 182. One hit leaves 161.5 HP and a
        // fill target near 0.89, and the ninth hit reaches 0 or below.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // EnemyDefeat runs 0.1 s later; the 0.3 s knockback window keeps another hit from
            // invoking it a second time.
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
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        //Smooth HP Controller--
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        //----
        if (actualHP >= MaxHP)
        {
            // This keeps actualHP within 0 and MaxHP, while the Image clamps its fill to 0 to 1 on
            // its own.
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0f;
        }
    }
    //---------------------------------------------------------------
    // Defeat Enemy and give exp--------------- 
    public void EnemyDefeat()
    {
        // Destruction is deferred to the end of the frame, so the spawns and rewards after this
        // line still happen.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // The reward is a fixed 18 experience and 35 points regardless of level.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 18f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 35f;
    }
    //--------------------------------------------
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2)+ 1) - 0.5f;

        // Only levels 5, 10, 15, 20 and 25 set MaxHP; other levels leave the inspector value. It
        // is (2 × level + 1) times 9, 7, 6, 5 or 3, plus 35, so level 15 gives 221 HP (8 hits) and
        // level 20 gives 240 HP (6 hits).
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 35;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 35;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 35;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 35;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }
    }
    IEnumerator OutOfKnockBack()
    //EnemyKnockBack
    {
        // The chase pauses for the first 0.1 s, and hits stay blocked until 0.3 s have passed.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    {
        // The hit flash shows pale yellow for 0.1 s, then white at about 0.71 alpha (180/255) for
        // 0.1 s, and ends at opaque white.
        Color nuevoColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = nuevoColor;
        yield return new WaitForSeconds(0.1f);
        Color nuevoColor1 = new Color(1f, 1f, 1f, 180 / 255f);
        spriteRenderer.color = nuevoColor1;
        yield return new WaitForSeconds(0.1f);
        Color nuevoColor2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = nuevoColor2;
    }

    void OnDrawGizmos()
    {
        // Dibujar el rango de visión del enemigo como una esfera
        Gizmos.color = Color.green;
        // These green circles appear only in the editor and differ only in size; rangeShoot has no
        // circle.
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
