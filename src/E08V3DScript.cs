/*
 * Runs one 2D enemy in Unity. Start derives its health and the player's per-hit damage from the
 * player's level. Each FixedUpdate chases the player within a set range, picks walk animations,
 * eases the health bar and fires projectiles when close. OnTriggerEnter2D turns tagged hits into
 * damage, and CheckHP schedules EnemyDefeat once health reaches zero. EnemyDefeat spawns drops and
 * adds experience and score to PlayerScript's static fields. Timed coroutines set and clear the
 * Attack and knockback flags that gate movement and further hits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E08V3DScript : MonoBehaviour
{
    private void Start()
    {
        // This turns off collisions between layers 9 and 10 for the whole Physics2D world, not
        // only for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // EnemyMaxHP must run before actualHP is set, so the enemy starts at the level-scaled
        // maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // FindGameObjectWithTag returns null when no object is tagged Player, so reading
        // .transform here would throw.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The later writes replace these values: the bar ends at actualHP / MaxHP, which is 1 at
        // spawn, and RefreshHP sets actualState to the same value.
        actualState =  EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        // enemyPosition is a point one unit toward the player. The horizontal checks come first,
        // and it only chooses the walk animation. If both coordinates match, it stays at the
        // enemy's own position.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        
                // No branch matches when enemyPosition equals the current position or
                // PlayerScript.ToEvent is non-zero, so the last direction flags stay set.
                if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0f)
                {
                    animator.SetBool("MoveLeft", true);
                    animator.SetBool("MoveRight", false);
                    animator.SetBool("MoveUp", false);
                    animator.SetBool("MoveDown", false);
                }
                else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0f)
                {
                    animator.SetBool("MoveRight", true);
                    animator.SetBool("MoveLeft", false);
                    animator.SetBool("MoveUp", false);
                    animator.SetBool("MoveDown", false);
                }
                else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0f)
                {
                    animator.SetBool("MoveDown", true);
                    animator.SetBool("MoveUp", false);
                    animator.SetBool("MoveRight", false);
                    animator.SetBool("MoveLeft", false);
                }
                else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0f)
                {
                    animator.SetBool("MoveUp", true);
                    animator.SetBool("MoveDown", false);
                    animator.SetBool("MoveRight", false);
                    animator.SetBool("MoveLeft", false);
                }
        // playerPos is the distance to the player. The chase, close and attack checks below all
        // read it.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Knockback sets the speed to zero, so the MoveTowards step below does not move the enemy.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;

        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 4.5f;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The enemy chases only within rangePersecution, and only when it is not knocked back, not
        // attacking, and ToEvent is 0. At 4.5 units/s with a 0.02 s step it moves 0.09 units per
        // step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NewPos);
        }
        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }
        // These two checks run last, so the enemy ends each step at 0 speed while attacking and
        // 4.5 otherwise.
        if (Attack == true)
        {
            enemySpeed = 0f;
        }
        if (Attack == false)
        {
            enemySpeed = 4.5f;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // The health canvas follows CanvasPos, one unit above it.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        // The third branch runs only when the first two fail, for example during an event at
        // distance 1.0. Because rangeClose (2) exceeds rangeAttack (1.5), OnRange then becomes
        // false. At exactly rangeAttack, OnRange keeps its last value.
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
        // The body's x scale flips to face the player, and the canvas x scale flips with it. When
        // the x positions are equal, the last facing stays. faceLeft is static, so the most recent
        // enemy to update sets it.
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
        Attacking();
        // Each physics step starts another RandomizeDrop coroutine, and every one of them reads
        // and writes the same counter i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // A volley fires one projectile at once and a second 0.5 s later. Attack stays true for 3
        // s in all, so volleys are at least 3 s apart.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil stops the
            // second shot without any compile error.
            Invoke("SpawnProjectil", .5f);//<--Dispara medio segundo después del ataque
            StartCoroutine(CanAttack());


        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

    }
    /// <summary>
    /// CanMove comes back after 0.5 s, and Attack clears after 0.5 + 2.5 = 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);//<--Espera 2.5 segundo mientras se ataca
        Attack = false; 

    }
    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 2 s, and back to 0 after 4 s. EnemyDefeat drops an
    /// orb only if i is 2 at death.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);//<--Analiza el primer drop
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f);//<--Analiza el segundo drop
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);//<--Analiza el tercer drop
                    i = 0;
                }

            }
        }
    }
    /// <summary>
    /// Gatling hits are gated by EnemyKnockBack, which lasts 0.3 s, and spawn particles at the
    /// bullet itself. All other tags are gated by EnemyOnKnockBack, which lasts 0.1 s, and spawn at
    /// PointImpact. Every hit applies damage, checks for death, starts knockback and flashes the
    /// sprite.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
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

        if (col.tag == "Player")
        {

            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }
    /// <summary>
    /// Each DownHP variant subtracts its damage and sends the new fraction of MaxHP to RefreshHP.
    /// At level 5, PLDamage is 10.5 and MaxHP is 53, so a BulletB hit of 15.5 leaves 37.5, about
    /// 0.71 of the bar.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade (20) and Splash (18) damage does not scale with the player's level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// enemyDefeated is static, so this resets it for every instance. Death runs 0.1 s later
    /// through Invoke by name, and a surviving hit plays the damage sound instead.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);

        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    
    /// <summary>
    /// Only stores the target fraction. EnemyHPController moves the bar toward it over later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }
    /// <summary>
    /// The step is speed × deltaTime, so 100 × 0.02 = 2 per step. That exceeds the bar's 0–1 range,
    /// so the bar reaches its target in one step. Image.fillAmount clamps to 0–1, so a negative
    /// target shows as an empty bar.
    /// </summary>
    void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // actualHP is clamped to the range 0 to MaxHP only after the bar update, once per physics
        // step.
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
    /// Unity defers Destroy to the end of the frame, so the spawns and reward updates below still
    /// run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        

        if (i ==2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        
        // DropRecovery is set in the inspector, and a value of exactly 1 enables the recovery
        // drop.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each kill adds 18 experience and 16 score to PlayerScript's shared static totals.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18f;
        PlayerScript.Score = PlayerScript.Score + 16f;
           
        
        


    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5, so level 3 gives 6.5. MaxHP becomes 6 × level + 23 only at
    /// levels 5, 10, 15, 20 and 25 (level 10 gives 83). Any other level keeps the inspector value.
    /// </summary>
    void EnemyMaxHP()
    {
       
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2f) + 1f - 0.5f;
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 20f;

        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 20f;

        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 20f;

        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 20f;

        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 20f;

        }
    }
    /// <summary>
    /// The enemy stops for 0.1 s, and gatling bullets stay blocked for 0.3 s in all.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// The sprite flashes a yellow tint, then a partly transparent white, then returns to normal,
    /// over 0.2 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, .6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);

    }
    /// <summary>
    /// Draws the vision, close and attack ranges as green circles in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

    /// <summary>
    /// Used as the maximum only when EnemyMaxHP's level checks all fail.
    /// </summary>
    public float MaxHP = 7f;//<--Vida maxima
    public float enemySpeed = 4.5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;


    private float inicialSpeed = 2f;
    /// <summary>
    /// The health bar's rate of change per second, in fill units.
    /// </summary>
    private float speed = 100f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// The drop phase that RandomizeDrop advances and EnemyDefeat reads.
    /// </summary>
    int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them.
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
    Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fill fraction the health bar is easing toward.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Serialized so it shows in the inspector. It only picks the animation direction.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;
}
