/*
 * Runs one ranged enemy. Start derives its health and the player's hit damage from the player
 * level and resets its flags. Each physics step, FixedUpdate updates the health bar, chases the
 * player within range, turns to face them and calls Attacking. Attacking fires one projectile at
 * once and a second half a second later, and blocks further volleys and chasing until CanAttack
 * clears Attack. A trigger hit applies damage chosen by the collider's tag, then runs CheckHP, a
 * knockback window and a colour flash. At zero HP, EnemyDefeat removes the enemy, may drop items
 * and adds experience and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Ranged enemy that chases the player, faces them, fires two projectiles per attack, and takes
/// weapon-dependent damage. Its state flags belong to each instance, except the static faceLeft
/// and enemyDefeated.
/// </summary>
public class E05CMV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Current health. Damage methods subtract from it, EnemyHPController clamps it to 0..MaxHP
    /// each step, and CheckHP treats zero or less as defeat.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Chase speed in units per second; Start lowers it by one, from 3.5 to 2.5, when the
    /// enemy-speed purchase flag is 1.
    /// </summary>
    public float standardSpeed = 3.5f;
    public float enemySpeed;
    public float closeSpeed;
    public float rangeVision = 6f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5.0f;
    /// <summary>
    /// Phase counter driven by RandomizeDrop through 0, 1 and 2; EnemyDefeat drops an orb only if
    /// it reads 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat compares this with 1 to decide the healing drop; nothing in this class assigns
    /// it, so it keeps its Inspector value.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every live instance. A hit or attack on one
    /// enemy changes knockback, attack and range state only for that enemy, and its Start resets them.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// Set with EnemyKnockBack by OutOfKnockBack. This flag clears after 0.1 s and pauses chasing
    /// and most hits; EnemyKnockBack lasts 0.3 s and gates only Gatling hits.
    /// </summary>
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

    private float inicialSpeed = 2f;
    /// <summary>
    /// Health-bar animation rate in fill units per second. At a 0.02 s step the bar may move 2 per
    /// step, more than its whole 0..1 range, so it reaches the target in one step.
    /// </summary>
    private float speed = 100f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        if(GameStatusScript.EnemySpeedPurchased == 1){
            standardSpeed--;
        }
        else{
            standardSpeed -= 0;
        }

        // Changes the global physics settings, so collisions are off between every object on
        // layers 9 and 10, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP must run before actualHP is filled, because it sets both MaxHP and PLDamage
        // from the current player level.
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
        EnemyHPBarr.fillAmount = 1.0f;
        // The bar starts at actualHP / MaxHP, and RefreshHP sets the same target, so
        // EnemyHPController has nothing to animate on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Measured from the rigidbody; it drives the chase, speed and attack-range checks below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = standardSpeed;
        }

        // The enemy chases only inside rangePersecution, outside knockback, between attack cycles
        // and while ToEvent is 0. At 3.5 units per second and a 0.02 s step, it moves 0.07 units
        // toward the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 NewEnemyPos = new Vector2(player.position.x, player.position.y);
            Vector2 MoveEnemyPos = Vector2.MoveTowards(rb2D.position, NewEnemyPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(MoveEnemyPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = standardSpeed;
        }

        // OnRange is set inside rangeAttack while ToEvent is 0, and cleared beyond rangeAttack or
        // inside rangeClose. At exactly rangeAttack, or with ToEvent non-zero between the two
        // ranges, it keeps last step's value.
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
            OnRange = false;
        }

        // The enemy mirrors its body's x scale toward the player, and the canvas x scale flips
        // with the opposite sign. When both x positions are equal, neither branch runs and the
        // facing stays as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        // A new RandomizeDrop starts every step. Only those that find i at 0 wait and change it;
        // the others end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack stays true until CanAttack clears it, so only one two-shot volley can start per
        // cycle. Each projectile takes ProjectilSpawn's pose at the moment it is created.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by this string, so renaming SpawnProjectil silently drops
            // the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, in step with the second shot. Attack clears 3 s after the
    /// volley began, and that also lets chasing resume.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Each run that starts with i at 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to
    /// 0 after 2 s more. Because runs start every step, several can overlap and each writes i on
    /// its own schedule.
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
    /// A collider has one tag, so at most one branch runs per contact. Each branch applies damage,
    /// then CheckHP, then knockback and the flash, and is skipped while its knockback flag is set.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)  //Colisiones del Enemigo
    {
       
        // Gatling hits wait out the 0.3 s EnemyKnockBack window, so they land at most about every
        // 0.3 s, and their particles appear at the bullet, not at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// At player level 3, PLDamage is 6.5 and MaxHP is 24, so plain bullets take four hits: 19.5
    /// after three, then -2.
    /// </summary>
    public void DownHP() //Restar vida al enemigo
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG() //Restarle vida al enemigo con Granada
    {
        actualHP -= 25f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS() //Restarle vida al enemigo con Splash
    {
        actualHP -= 15f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb() //Restar vida al enemigo
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc() //Restar vida al enemigo
    {
        actualHP -= PLDamage + 2f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd() //Restar vida al enemigo
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe() //Restar vida al enemigo
    {
        // The largest level-scaled bonus: at level 3 each hit deals 6.5 + 7 = 13.5, so two hits
        // defeat a 24 HP enemy.
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat is delayed 0.1 s through Invoke by name, and meanwhile the enemy keeps acting and can
    /// be hit. The damage sound plays only while HP stays above zero.
    /// </summary>
    public void CheckHP() //Verificar si el enemigo sigue vivo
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
        actualState = healthPercentage;
    }

    /// <summary>
    /// Clamping happens after the hit was already turned into a bar fraction, so an overkill hit
    /// can leave a negative target; only actualHP itself is corrected.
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject); // Destruir al enemigo
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); //Spawnear particulas al destruir al enemigo
        
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); //Spawnear Orbes
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); //Spawnear Curacion
        }

        PlayerScript.PlayerExp += 35f;
        PlayerScript.Score += 45f;
    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5. Below level 25, MaxHP is (PLDamage + 0.5) × 2 + 10, which
    /// equals 4 × level + 12. From level 25 the multiplier is 1, so level 24 gives 108 HP but level
    /// 25 gives 61.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2f + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }

        if (PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 1 + 10;
        }
    }

    /// <summary>
    /// One hit opens two windows: 0.1 s of EnemyOnKnockBack and 0.3 s in total of EnemyKnockBack.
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
    /// Lowers blue to 170/255 for 0.1 s, then shows white at 180/255 alpha for 0.1 s, then restores
    /// opaque white. A new hit starts another run that overwrites the colour on its own timing.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, (float)170 / 255, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, (float)180 / 255);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
