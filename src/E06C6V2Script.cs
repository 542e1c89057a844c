/*
 * Runs a ranged enemy whose HP and damage taken per hit come from PlayerScript.PlayerLevel, which
 * EnemyMaxHP reads once at Start. Each physics step measures the player distance, may fire a
 * projectile, sets the shared faceLeft flag, moves the HP bar toward actualState and rerolls test
 * for the recovery drop. A BulletGatlingun hit subtracts PLDamage, hands the HP fraction to
 * RefreshHP and calls CheckHP. CheckHP queues EnemyDefeat when HP reaches 0. Defeat spawns
 * particles, an orb and a recovery item when their conditions hold, and adds level experience and
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06C6V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator; //animaciones del personaje
    public Rigidbody2D rb2D;

    public Collider2D colaider;
    Transform player;
    private int i;

    //Spawn Rain
    public float DropRecovery;
    /// <summary>
    /// Only its Length matters. Random.Range(0, Length) uses the int overload, whose upper bound is
    /// exclusive, and the drop needs a roll of 1, so 2 entries give a 1 in 2 chance. 0 or 1 entries
    /// always roll 0.
    /// </summary>
    public float[] RandomDrop;

    //Movimiento
    private float inicialSpeed = 2f;
    /// <summary>
    /// Maximum fill change per second; since fill spans 0–1, a 0.02 s physics step lets the bar
    /// reach its target in one step.
    /// </summary>
    private float speed = 100f;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    //HP
    public float actualHP;
    public float MaxHP;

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

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    Transform colPos;
    public float PLD;
    public float PLDamage;

    //HP
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target bar fill that RefreshHP sets and EnemyHPController approaches.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must precede the copy into actualHP and the division by MaxHP. Otherwise the serialized
        // MaxHP is used, and a value of 0 makes the ratio NaN.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // FindGameObjectWithTag returns null with no Player-tagged object, and .transform then
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position); //Toma la distancia entre el personaje y el enemigo
        // Shoots only while the player is to the left.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }

        #region logica de flip sprite
        // faceLeft is static and shared by every instance, so the last one to run decides it.
        // Equal x values keep the old value.
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        #endregion

        // Starts made while i is 1 or 2 end without yielding; only those begun with i at 0 advance
        // the cycle.
        StartCoroutine(RandomizeDrop());
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Places the HP canvas 1 unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        StartCoroutine(RandomizeDrop());
        // Rerolled each step, so the drop decision uses the roll from the last physics step before
        // EnemyDefeat.
        float Random_RandomDrop = Random.Range(0, RandomDrop.Length);
        test = Random_RandomDrop;
    }

    #region Ataque
    void Attacking()
    {
        // Attack keeps FixedUpdate from firing again until CanAttack resets it after 2 s.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);

        Attack = false;
    }
    #endregion

    #region recuperacion
    /// <summary>
    /// Steps i 0→1 after 1 s, 1→2 after 1 s and 2→0 after 2 s, so the orb condition in EnemyDefeat
    /// holds for 2 s of every 4 s cycle.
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
    #endregion

    #region Daño
    void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyOnKnockBack stays true for 0.1 s after each hit, so bullets arriving in that window
        // are ignored.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Worked case at level 1: PLDamage is 1.5 and MaxHP is 52. One hit leaves 50.5 HP, a fraction
    /// of about 0.971, and the enemy needs 35 hits.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    #endregion

    #region
    public void CheckHP()
    {
        enemyDefeated = false;
        // At 0 or below, EnemyDefeat runs 0.1 s later; any other result plays soundDamage.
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
    #endregion

    #region Barra de vida
    /// <summary>
    /// Stores the target only; EnemyHPController animates the bar.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController() //Controla la barra de vida de acuerdo con los porcentajes
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP into 0..MaxHP each step. The fraction in actualState was already taken
        // from the unclamped value.
        if (actualHP >= MaxHP) //Control de HP del enemigo
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }


    #endregion

    #region Maxima vida Logaritmica
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the drops and rewards below still run.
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

        // The bands exclude each other: 25 LevelExp and 29 LevelPoints from level 25, otherwise 18
        // and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 18;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15;
        }
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1f;
        }
    }
    void EnemyMaxHP() //Calcula la maxima vida del enemigo de acuerdo con la fuerza del personaje
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage equals 2 × level − 0.5, so MaxHP is 2 × level × factor + 2. The factor drops
        // per band: 25, 20, 18, 15, 14, 12. Level 20: PLDamage 39.5 and MaxHP 40 × 14 + 2 = 562,
        // so 15 hits are needed.
        PLDamage = 0.5f + PLD * 2 - 1;
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 25 + 2;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 20 + 2;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 18 + 2;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 15 + 2;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 14 + 2;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 12 + 2;
        }
    }
    #endregion

    #region Sistema De Knock Back
    /// <summary>
    /// Sets both flags. EnemyOnKnockBack, which gates damage, clears after 0.1 s; EnemyKnockBack
    /// clears 0.2 s later.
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

    IEnumerator ChangeColorEnemy()
    {
        // Shows a yellowish tint for 0.1 s, then white at about 71% opacity for 0.1 s, then opaque
        // white.
        Color alpha44 = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = alpha44;
        yield return new WaitForSeconds(.1f);

        Color alpha = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = alpha;
        yield return new WaitForSeconds(.1f);

        Color alpha1 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = alpha1;
    }
    #endregion

    #region Vision
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision); //vision de persecucion
        Gizmos.DrawWireSphere(transform.position, rangeClose); //vision de cercania
        Gizmos.DrawWireSphere(transform.position, rangeAttack); //vision de ataque
    }
    #endregion
}
