/*
 * Drives one enemy that chases the object tagged Player within rangePersecution and keeps moving
 * while it attacks. Whenever the player is within rangeAttack, it fires one projectile with an
 * animator trigger, at most every 2 s. Each step it also sets the animator's Move flag from
 * distance. Damage works through tagged trigger contacts: each contact picks a damage formula,
 * RefreshHP sets the bar target, and CheckHP schedules EnemyDefeat at zero HP. EnemyMaxHP must run
 * before actualHP is copied from MaxHP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A6Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;

    /// <summary>
    /// Counter that RandomizeDrop cycles through 0, 1 and 2; an orb drops on defeat only while it
    /// is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// The recovery pickup spawns only when this is exactly 1; this class never writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    public float enemySpeed = 3f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;

    /// <summary>
    /// Static and separate from the other enemy class's flag; every instance of this class
    /// overwrites it.
    /// </summary>
    public static bool faceLeft;


    public bool OnRange;
    public float rangeAttack = 2f;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Starting health for any player level that EnemyMaxHP does not rescale.
    /// </summary>
    public float MaxHP = 40f;
    public float actualHP;

    public bool Attack;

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

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Bar target fraction that RefreshHP sets and EnemyHPController eases toward; at 100 per
    /// second the bar reaches it in one step.
    /// </summary>
    private float actualState;
    private float speed = 100f;

    public Transform CanvasPos;

    public GameObject CanvasE;
    private void Start()
    {
        // Runs before actualHP = MaxHP so the level-scaled value becomes the starting health.
        EnemyMaxHP();

        // Disables collisions between layers 9 and 10 for the whole scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // EnemyKnockBack is not reset here, unlike in E012A5V2Script; each new instance starts
        // with it false.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Throws if no object tagged Player exists when this starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar ends full because actualHP equals MaxHP here; RefreshHP sets the same target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // Set true first each step; the later distance checks may switch it off, and the last
        // SetBool of the step wins. Example with rangePersecution 6.5 and rangeClose 1: distance 7
        // gives false, 3 gives true and 0.5 gives false.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed for the chase below: 0 during the 0.1 s knockback window, 3 otherwise.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;

        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // The Attack flag is not checked, so the chase continues while the attack cooldown runs.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {

            Vector2 moveto = new Vector2(player.position.x, player.position.y);
            // Never overshoots: at speed 3 and a 0.02 s step the enemy moves at most 0.06 units
            // per step.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, moveto, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }

        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3f;
        }


        // The check is inclusive, so at distance exactly 2 an attack still fires. Attack blocks
        // repeats until CanAttack clears it, so one shot leaves at most every 2 s.
        if (playerPos <= rangeAttack)
        {
            if (Attack == false && PlayerScript.ToEvent == 0)
            {
                Attacking();
            }
        }

        // An x scale of 1 faces left and -1 faces right, with the canvas x scale matching in sign;
        // equal x positions leave the facing unchanged.
        if (player.position.x < transform.position.x)
        {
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

        // A new coroutine starts every physics step; RandomizeDrop describes how they overlap.
        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Sets Attack first so later steps skip this call, then fires a single projectile and the
    /// E07ATrigger animation together.
    /// </summary>
    private void Attacking()
    {
        Attack = true;

        animator.SetTrigger("E07ATrigger");

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

        StartCoroutine(CanAttack());
    }


    /// <summary>
    /// Attack clears 2 s after the shot; this is the only thing that allows the next attack.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    private void CheckMoving()
    {
        if (i == 0 || i == 1)
        {

        }
        else if (i == 2)
        {

        }
    }

    /// <summary>
    /// A run started while i is 0 moves i to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s; a
    /// run started while i is 1 or 2 ends immediately.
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
    /// Only one block can match a contact, since a collider has one tag. Plain bullets deal
    /// PLDamage, lettered bullets add 12, 9, 7 or 5, and Grenade and Splash deal a fixed 25 and 22.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by the 0.3 s EnemyKnockBack flag; the other tags are gated only
        // by the 0.1 s EnemyOnKnockBack flag.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            // Runs after the damage so it sees the reduced HP.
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

        if (col.tag == "Player")
        {
            var ActualKO = PlayerScript.OnHG;

        }
    }

    /// <summary>
    /// Example at level 15: PLDamage is 30.5, so a Bullet removes 30.5 and BulletC removes 39.5.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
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
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later by name through Invoke; otherwise the damage
    /// clip is loaded and played.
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

    /// <summary>
    /// Stores the target only; the bar catches up in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// The bar eases before the clamp, so a target from below-zero HP is what the bar moves toward.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the spawn points below are still readable.
    /// The orb depends on i at this moment, and each defeat grants 25 LevelExp and 30 LevelPoints.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
            
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 25f;
        PlayerScript.LevelPoints += 30f;
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5. Example at level 25: PLDamage 50.5 and MaxHP 51 × 3 + 6 = 159.
    /// Levels other than 5, 10, 15, 20 and 25 keep MaxHP at its inspector value.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2f) + 1f) - 0.5f;

        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 12f;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 10f;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 9f;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 7f;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 6f;
        }
    }

    /// <summary>
    /// Overlapping runs are not cancelled, so an earlier run can clear a flag that a later hit has
    /// set.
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
    /// A two-step flash lasting 0.2 s in total that ends fully opaque white, replacing any other
    /// color on the sprite.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color whiteOrange = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = whiteOrange;
        yield return new WaitForSeconds(0.1f);
        Color white70 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = white70;
        yield return new WaitForSeconds(0.1f);
        Color whiteFull = new Color(1, 1, 1, 1);
        spriteRenderer.color = whiteFull;
    }

    /// <summary>
    /// Editor-only circles for rangeVision, rangeClose and rangeAttack; rangePersecution is not
    /// drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
