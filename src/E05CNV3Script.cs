/*
 * Controls a single ranged enemy. Start sets its health and the player's hit damage from the
 * player level and resets its flags. Each physics step, FixedUpdate refreshes the health bar,
 * pursues the player, turns toward them and calls Attacking. Attacking fires one projectile
 * immediately and another after 0.5 s, while CanAttack holds Attack for three seconds. Tagged
 * trigger hits run a damage method, CheckHP, knockback and a flash in that order. At zero HP,
 * EnemyDefeat destroys the enemy, may spawn an orb or a heal item, and credits experience and
 * score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Ranged enemy that chases the player, faces them, fires two projectiles per attack, and takes
/// weapon-dependent damage. Its state flags belong to each enemy; only faceLeft and
/// enemyDefeated are static to this class and shared by all its instances.
/// </summary>
public class E05CNV3Script : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Current health. It is reduced by the damage methods, clamped to 0..MaxHP by
    /// EnemyHPController, and tested for zero or less in CheckHP.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Pursuit speed in units per second; with the speed purchase flag at 1, Start reduces it from
    /// 3.5 to 2.5.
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
    /// Drop phase set by RandomizeDrop to 0, 1 or 2; EnemyDefeat spawns an orb only while it is 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// Only the value 1 triggers the healing drop in EnemyDefeat; this class never writes it, so it
    /// keeps its Inspector setting.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every live instance. A hit or attack on
    /// one enemy changes only its own knockback, attack and range state.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// OutOfKnockBack sets this and EnemyKnockBack together. This one lasts 0.1 s and stops pursuit
    /// and most hits; the other lasts 0.3 s and filters only Gatling hits.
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
    /// Bar animation rate in fill units per second. With a 0.02 s step, the allowed move is 2 per
    /// step, which exceeds the 0..1 range, so the bar lands on its target at once.
    /// </summary>
    private float speed = 100f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // With the speed purchase, pursuit slows from 3.5 to 2.5 units per second at the default
        // value.
        if(GameStatusScript.EnemySpeedPurchased == 1){
            standardSpeed--;
        }
        else{
            standardSpeed -= 0;
        }

        // This is a global physics setting: every object on layers 9 and 10 stops colliding with
        // the other layer, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // This must come before actualHP is filled, because EnemyMaxHP sets MaxHP and PLDamage
        // from the player level.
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
        // The bar shows actualHP / MaxHP from the start, and the matching RefreshHP target leaves
        // EnemyHPController nothing to animate on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Taken from the rigidbody position and reused by the pursuit, speed and attack-range
        // checks.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = standardSpeed;
        }

        // Pursuit needs the player inside rangePersecution, no knockback, no running attack cycle
        // and ToEvent at 0. At 3.5 units per second and 0.02 s per step, the enemy advances 0.07
        // units.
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

        // Inside rangeAttack with ToEvent at 0, OnRange becomes true; it becomes false beyond
        // rangeAttack or inside rangeClose. Exactly at rangeAttack, or with ToEvent non-zero
        // between the ranges, it keeps its previous value.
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

        // The body's x scale is mirrored toward the player, and the canvas gets the opposite sign.
        // With equal x positions, neither branch runs and the facing is unchanged.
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
        // A RandomizeDrop run begins every step. Runs that see i at 0 advance it; runs that see
        // any other value exit immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // While Attack is true, no new volley can start. Each of the two projectiles copies
        // ProjectilSpawn's position and rotation when it spawns.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot is found by name at run time, so renaming SpawnProjectil breaks it
            // without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, alongside the second shot. Attack clears after 3 s in total,
    /// which reopens both attacking and pursuit.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts with i at 0 moves it to 1 after 1 s, to 2 after 1 s more, and to 0 after a
    /// further 2 s. Overlapping runs each apply these writes at their own times.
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
    /// Each collider carries one tag, so at most one branch fires per contact. The order is damage,
    /// CheckHP, knockback, then flash, and each branch is ignored while its knockback flag holds.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)  //Colisiones del Enemigo
    {
       
        // Gatling bullets are limited by the 0.3 s EnemyKnockBack window, so hits register about
        // every 0.3 s at most. Their particles spawn at the bullet's own transform.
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
    /// Example at player level 3: PLDamage is 6.5 against 24 MaxHP. Three plain bullets leave 4.5
    /// HP, and a fourth leaves -2.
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
        // Adds 7 to the level damage: at level 3, 13.5 per hit, so two hits take 24 HP to -3.
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat runs 0.1 s later via Invoke by name, and in that gap the enemy still moves and can be
    /// hit. The damage sound plays only when HP remains above zero.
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
    /// The bar target was computed before this clamp, so after an overkill hit the target can be
    /// negative; the clamp corrects only actualHP.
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
    /// Destroy is deferred to the end of the frame, so every line after it in this method still
    /// executes.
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
    /// PLDamage is 2 × level + 0.5; for example, level 3 gives 6.5. Under level 25, MaxHP is 4 ×
    /// level + 12, so level 3 gives 24 and level 24 gives 108. From level 25, MaxHP is PLDamage +
    /// 10.5, which gives 61 at level 25.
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
    /// Each hit sets both flags: EnemyOnKnockBack falls after 0.1 s, and EnemyKnockBack after 0.3 s
    /// in total.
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
    /// Blue drops to 170/255 for 0.1 s, then alpha drops to 180/255 for 0.1 s, then the colour
    /// resets to opaque white. Repeated hits start parallel runs that overwrite each other's
    /// colour.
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
