/*
 * Runs a level-scaled ranged enemy with a floating health bar. Start sizes MaxHP and per-hit
 * damage from PlayerScript.PlayerLevel. Each physics step then updates the bar, chases the
 * Player-tagged object inside rangePersecution, faces it and fires one projectile per two second
 * cooldown while in range. Gatling bullets entering the trigger subtract PLDamage, retarget the
 * bar through RefreshHP, and either play the hurt sound or schedule EnemyDefeat. Defeat grants
 * level experience and points, may drop an orb or recovery item, and sets
 * Stage0Script.E02AInStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class E02CA1Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float enemySpeed = 1.5f;
    private Transform player;
    /// <summary>
    /// Speed restored whenever knockback is off; it replaces enemySpeed's 1.5 from the first
    /// physics step on.
    /// </summary>
    private float inicialSpeed = 2f;
    public float actualHP;
    public float MaxHP;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;
    /// <summary>
    /// Cycled by RandomizeDrop; an orb drops only if this is 2 at the moment of defeat.
    /// </summary>
    int i = 0;
    public float playerPos;
    public static bool faceLeft = false;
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
    public float[] RandomDrop;

    private Transform colPos;

    //PLAYER LEVEL
    public float PLD;
    /// <summary>
    /// Damage per gatling hit, 3 × level + 0.5, set once in Start.
    /// </summary>
    public float PLDamage;

    //HP BAR CONFIG
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fill moves at most speed × step per physics step. Since 100 × 0.02 = 2 exceeds the whole
    /// 0–1 range, with the default step the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    private float actualState;

    //COMBAT TEXT
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// EnemyDefeat drops the recovery item only when this equals 1.
    /// </summary>
    public float test = 0;

    void Start()
    {
        // Must run before actualHP is set, because it computes MaxHP from the player's level.
        EnemyMaxHP();
        
        Physics2D.IgnoreLayerCollision(9, 10);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        player = GameObject.FindGameObjectWithTag("Player").transform;

        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        //ENEMY HP BAR  
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        //ENEMY HP BAR LOGIC
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the combat text canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Controlador de velocidad durante KnockBack
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = inicialSpeed;
        }

        //Persecucion del jugador
        if (playerPos <= rangePersecution)
        {
            // Chasing pauses during knockback and for the whole two second attack cooldown.
            if (EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
            {
                Vector2 Objetive = new Vector2(player.position.x, player.position.y);
                Vector2 targetPos = Vector2.MoveTowards(rb2D.position, Objetive, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(targetPos);
            }
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = inicialSpeed;
        }

        //Atacar al jugador
        if (playerPos < rangeAttack)
        {
            // At exactly rangeAttack, OnRange keeps its last value.
            if (PlayerScript.ToEvent == 0)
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

        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale sign runs opposite to the body's, at a size of 0.2.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();

        Random.Range(0, RandomDrop.Length);

        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// One projectile per volley; CanAttack frees movement after 0.5 s and allows the next volley
    /// after 2 s in total.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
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
        yield return new WaitForSeconds(1.5f); //Cuanto debe esperar para atacar de nuevo
        Attack = false;
    }

    /// <summary>
    /// Coroutines started while i is 0 set it to 1 after one second, 2 after two and 0 after four;
    /// the others end at once.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only EnemyOnKnockBack gates hits, and it clears 0.1 s after a hit, so hits can register
        // up to ten times a second.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            // Particles spawn where the bullet is, not at PointImpact.
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        // For example, level 10 gives PLDamage 30.5 against MaxHP 480, so the 16th hit leaves
        // actualHP at -8 until EnemyHPController clamps it to 0.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Defeat runs 0.1 s later through Invoke by method name; each hit at or below 0
            // schedules its own call.
            Invoke("EnemyDefeat", 0.1f);
        } //Enemigo vencido

        else //Recibe daño
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        // An exact float comparison works here because MoveTowards lands exactly on its target, so
        // updates stop once it is reached.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP into the range 0 to MaxHP once per physics step, after any damage has
        // been applied.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Reward bands: level 25 and up gets 25 experience and 29 points, below 25 gets 18 and 15;
        // the two conditions split the levels with no overlap.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }

        Stage0Script.E02AInStage = 1;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // ((1 + 12) - 12) is 1, so PLDamage = 3 × level + 0.5; level 3 gives 9.5.
        PLDamage = PLD * 3 + ((1 + 12) - 12) - 0.5f;

        // Each band equals k × (3 × level + 2) for its multiplier k. Level 3 gives 20 × 11 = 220
        // HP (24 hits of 9.5), and level 25 gives 5 × 77 = 385 HP (6 hits of 75.5). The bands do
        // not overlap, so one assignment runs.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (((PLDamage) + 0.5f) * 20 + 20);
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (((PLDamage) + 0.5f) * 19 + 19);
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (((PLDamage) + 0.5f) * 15 + 15);
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (((PLDamage) + 0.5f) * 12 + 12);
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (((PLDamage) + 0.5f) * 9 + 9);
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (((PLDamage) + 0.5f) * 5 + 5);
        }
    }

    //IENUMERATORS

    IEnumerator OutOfKnockBack()
    {
        // Sets both flags itself. EnemyOnKnockBack stops movement and lets the next hit through
        // after 0.1 s; EnemyKnockBack clears 0.3 s after the hit.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellowish tint (blue 170/255) for 0.1 s, then white at alpha 180/255 for
        // 0.1 s, then fully opaque white.
        Color StartColor = new Color(255f / 255f, 255f / 255f, 170f / 255f, 255f / 255f);
        spriteRenderer.color = StartColor;

        yield return new WaitForSeconds(0.1f); //Cuanto dura el efecto
        Color EndColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 180 / 255f);
        spriteRenderer.color = EndColor;

        yield return new WaitForSeconds(0.1f);
        Color FinalEnd = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
        spriteRenderer.color = FinalEnd;
    }

    void OnDrawGizmos() //Aqui dibujamos nuestro Gizmos
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
