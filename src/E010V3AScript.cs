/*
 * Drives one chasing enemy on each physics step. From where the player is, it picks a facing and a
 * move animation, moves toward the player when within rangePersecution, and fires a pair of
 * projectiles half a second apart when the player is within rangeAttack; Attack then blocks
 * further volleys for three seconds. A trigger hit from a tagged projectile subtracts a fixed
 * damage for that tag, starts a short knockback window and a colour flash, and CheckHP either
 * plays the damage sound or schedules EnemyDefeat. EnemyDefeat destroys the enemy, spawns
 * particles and optional pickups, and updates the static experience, score and enemy count held by
 * PlayerScript and StageTimeScript. The HP bar eases its fill toward actualState, which RefreshHP
 * sets as a fraction of MaxHP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One enemy that chases the player, fires two projectiles per attack, flashes when hit and may
/// drop pickups on defeat. Each enemy keeps its own state flags below; only faceLeft and
/// enemyDefeated are static, so every instance of this script shares them.
/// </summary>
public class E010V3AScript : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start and dereferenced on every FixedUpdate, so a Player-tagged object must
    /// exist when Start runs.
    /// </summary>
    Transform player; //player
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D; //rigidbody
    public Collider2D colaider;  //colaider
    public float actualHP;
    /// <summary>
    /// Counter that RandomizeDrop moves through 0, 1 and 2 over time; EnemyDefeat drops an orb only
    /// if it reads 2 at that moment.
    /// </summary>
    private int i;

    /// <summary>
    /// A recovery pickup spawns on defeat only when this is exactly 1; nothing in this script
    /// assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// EnemyMaxHP replaces this only when PlayerLevel is exactly 5, 10, 15, 20 or 25; at any other
    /// level the serialized value stays.
    /// </summary>
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7.0f;
    public float rangeClose = 2.0f;
    public float rangeShoot = 1.0f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5.0f;

    public float playerPos;
    float inicialSpeed = 2f;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all instances; the other flags belong to
    /// each enemy, so Start clears only the new enemy's own knockback and attack locks.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove = true;

    public Transform EnDefPartic; //Particle start point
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

    public float PLD = 0;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, set by RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;
    /// <summary>
    /// Fill units per second for MoveTowards; with a 0.02 s step that is 2 units per step, more
    /// than the bar's whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]
    Vector2 enemyPosition;

    void Start()
    {
        // Adds this enemy to the stage total; EnemyDefeat subtracts it again.
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField + 1;
        // Turns off collisions between layers 9 and 10 for the whole 2D physics scene, not only
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        // MaxHP has to be settled before actualHP copies it on the next line.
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

        

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // A fresh enemy has actualHP equal to MaxHP, so this is 1 and the bar starts full;
        // RefreshHP then sets actualState to the same 1, which leaves EnemyHPController nothing to
        // ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);

    }


    private void FixedUpdate()
    {
        // The vertical offset is checked only when both x positions are exactly equal; if x and y
        // both match, enemyPosition is the enemy's own position and none of the direction bools
        // below changes.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if(player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if(player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }


        // Direction bools change only while PlayerScript.ToEvent is 0; during an event the last
        // direction stays set.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The chase below reads the speed set here; the rangeClose and Attack assignments further
        // down are replaced here at the start of the next step.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Moves with MovePosition by enemySpeed times the step, for example 3 × 0.02 = 0.06 units
        // per physics step. There is no chase during knockback, during an attack or while an event
        // runs.
        if (playerPos <= rangePersecution && EnemyOnKnockBack != true && Attack != true && PlayerScript.ToEvent == 0) //enemy chase player
        {
            
            Vector2 pos = new Vector2(player.position.x, player.position.y);
            Vector2 targetPos = Vector2.MoveTowards(rb2D.position, pos, enemySpeed * Time.deltaTime); //calculate the vetor position
            rb2D.MovePosition(targetPos);
            

        }

        if (playerPos < rangeClose)
        {
            
            enemySpeed = 0;
        }
        else
        {
            
            enemySpeed = 3;
        }

        if (Attack == true)
        {
            enemySpeed = 0;
        }
        else if (Attack == false)
        {
            enemySpeed = 3;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the enemy's canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        
        // With the default ranges (rangeClose 2 above rangeAttack 1.5), the last branch clears
        // OnRange during an event or at exactly rangeAttack, so OnRange is set in every case.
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
        // Flips the sprite by negating the x scale and mirrors the canvas scale along with it.
        // faceLeft is static, so it holds the result of whichever enemy ran this last.
        if (player.position.x < transform.position.x)
        {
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
        Attacking();

        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);


    }
    /// <summary>
    /// A volley is one projectile now and one from SpawnProjectil 0.5 s later, each at
    /// ProjectilSpawn's pose at that moment. CanAttack keeps Attack true for 3 s in all, which
    /// allows at most one volley per 3 s.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Called by name through Invoke in Attacking, so renaming this method also means changing that
    /// string.
    /// </summary>
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Frees CanMove after 0.5 s, in step with the second shot, and clears the attack lock 2.5 s
    /// after that.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        
    }

    /// <summary>
    /// Does nothing unless i is 0. Otherwise it holds i at 0 for 1 s, at 1 for 1 s and at 2 for 2
    /// s, then sets it back to 0, so an orb drops only when the enemy dies inside that 2 s window.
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
            }
            if (i == 2)
            {
                yield return new WaitForSeconds(2);
                i = 0;
            }
        }       

    }
    
    /// <summary>
    /// Each tag maps to one damage method: 26 for Bullet and BulletGatlingun, 34 for B, 45 for C,
    /// 52 for D, 57 for E, 28 for Grenade and 25 for Splash. Gatling hits are gated by the 0.3 s
    /// EnemyKnockBack flag and spawn particles at the bullet. Every other tag is gated by the 0.1 s
    /// EnemyOnKnockBack flag and spawns particles at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

    }



    /// <summary>
    /// Subtracts a fixed amount with no floor, so actualHP can go below 0 until EnemyHPController
    /// clamps it on the next step. Example at level 5 with MaxHP 60: three Bullet hits give 34, 8,
    /// then -18.
    /// </summary>
    public void DownHP()
    {
        
            actualHP = actualHP - 26;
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
        
            actualHP = actualHP - 34;
            RefreshHP(actualHP / MaxHP);
        
    }
    public void DownHPc()
    {
        
            actualHP = actualHP - 45;
            RefreshHP(actualHP / MaxHP);
        
    }
    public void DownHPd()
    {
        
            actualHP = actualHP - 52;
            RefreshHP(actualHP / MaxHP);
        
    }
    public void DownHPe()
    {
        
            actualHP = actualHP - 57;
            RefreshHP(actualHP / MaxHP);
        
    }
    /// <summary>
    /// Plays the damage sound only for hits the enemy survives; at 0 or below, EnemyDefeat runs 0.1
    /// s later through a name-based Invoke.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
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
        actualState = healthPercentage; //view enemy hp
        
    }
    /// <summary>
    /// Runs every FixedUpdate. It eases the bar toward actualState and then clamps actualHP into
    /// 0..MaxHP after any damage or overshoot.
    /// </summary>
    void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        //Set limit for enemy hp
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        //prevent actualhp < 0
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particle, the drops and the rewards
    /// below still run in this call. Each defeat gives 25 experience and 12 score and removes one
    /// from the enemy count.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            
        }     

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 25f;
        PlayerScript.Score = PlayerScript.Score + 12;
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField - 1;

    }
    /// <summary>
    /// Uses exact equality, so level 7, for example, keeps the serialized MaxHP and does not round
    /// to a nearby tier.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 60;
            
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 63;
            
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 69;
            
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 74;
            
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 79;
            
        }
    }


    /// <summary>
    /// EnemyOnKnockBack is set for 0.1 s, which stops the chase and blocks most bullet tags.
    /// EnemyKnockBack lasts 0.3 s in all and blocks only gatling hits.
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
    /// Tints the sprite yellow for 0.1 s, then shows white at alpha 180 for 0.1 s, and ends on
    /// opaque white, which replaces any tint the sprite had before.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {


        Color customColor = new Color32(255, 255, 170, 255); //FICA AMARELO

        spriteRenderer.color = customColor;

        yield return new WaitForSeconds(0.1f);

        Color customColor2 = new Color32(255, 255, 255, 180); //VOLTA MEIO OPACO

        spriteRenderer.color = customColor2;

        yield return new WaitForSeconds(0.1f);

        Color customColor3 = new Color32(255, 255, 255, 255);//VOLTA A COR ORIGINAL

        spriteRenderer.color = customColor3;

    }

    /// <summary>
    /// Editor-only helper that draws the vision, close, attack and persecution radii as green wire
    /// spheres around the enemy.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
