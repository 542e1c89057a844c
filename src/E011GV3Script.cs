/*
 * Runs a single 2D enemy: it chases the player, fires two-shot volleys on a cooldown, loses HP to
 * tagged trigger colliders and displays it on a floating bar. Start sets MaxHP and hit damage from
 * PlayerScript.PlayerLevel. FixedUpdate then measures distance, steps the Rigidbody2D toward the
 * player, turns to face them and triggers Attacking on every physics step. Each hit goes from
 * OnTriggerEnter2D through a DownHP variant that lowers actualHP and hands the fraction to
 * RefreshHP, after which EnemyHPController moves the bar toward it. CheckHP schedules EnemyDefeat
 * at zero HP; coroutines time the cooldown, knockback and hit flash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E011GV3Script : MonoBehaviour
{
    //Zmienne w³asne
    public float MaxHP = 7;
    /// <summary>
    /// Start subtracts one when GameStatusScript.EnemySpeedPurchased is 1 and otherwise forces 2,
    /// so an Inspector value only survives in the first case.
    /// </summary>
    public float enemyStandardSpeed = 2;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    private float inicialSpeed = 2;
    /// <summary>
    /// Per-second limit on the fill change in EnemyHPController; at a 0.02 s fixed step that is 2
    /// per step, larger than the 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float enemySpeed;
    public float closeSpeed;
    /// <summary>
    /// Counter cycled by RandomizeDrop; the orb drops on defeat only when it equals 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance; the range, attack,
    /// knockback and move flags belong to each enemy.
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

    /// <summary>
    /// Fill fraction the bar moves toward; RefreshHP sets it and EnemyHPController follows it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {

        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }

        else
        {
            enemyStandardSpeed = 2;
        }
        
        
        // Disables collisions between layers 9 and 10 globally, not just for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;    
        // Has to precede the actualHP assignment so HP starts at the computed maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // FindGameObjectWithTag returns null with no Player-tagged object, and reading transform
        // then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;



        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // These lines leave fill and actualState both at actualHP / MaxHP, which is 1 since
        // actualHP equals MaxHP, so nothing moves on the bar before the first hit.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = ((actualHP / MaxHP));
        RefreshHP((actualHP / MaxHP));
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below only runs when EnemyOnKnockBack is false, so it always moves at
        // enemyStandardSpeed as chosen here.
        if (EnemyOnKnockBack)
        { enemySpeed = closeSpeed; }

        else if (!EnemyOnKnockBack)
        { enemySpeed = enemyStandardSpeed; }



        ////////////ZASIÊG I PU¥DZIENIE
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 Transform = new Vector2(player.position.x, player.position.y);
            // MoveTowards never passes the target: speed 2 over a 0.02 s step gives at most 0.04
            // units, ending on the player if closer.
            Vector2 VelocityRb = Vector2.MoveTowards(rb2D.position, Transform, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(VelocityRb);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // True below rangeAttack when ToEvent is 0, false above rangeAttack, false below
        // rangeClose otherwise, and unchanged in every other case; with defaults 1 and 3, a
        // distance of 2 while ToEvent is nonzero keeps the old value.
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

        //////////ODWRACANIE

        if (player.position.x <= transform.position.x)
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
        // Starts another RandomizeDrop each physics step; a run that finds i not equal to 0 exits
        // immediately.
        StartCoroutine(RandomizeDrop());

    }

    private void Attacking()
    {
        // Attack is held true for 3 s by CanAttack and stops the chase meanwhile, so volleys start
        // at most every 3 s.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot relies on Invoke finding SpawnProjectil by name, so a rename drops
            // it.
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
        // Waits are cumulative: CanMove comes back at 0.5 s and Attack clears at 3 s.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run moves i to 1 after 1 s, 2 after 2 s and back to 0 after 4 s. Runs started throughout
    /// the first second all finish, but only the earliest resets to 0 at 4 s, giving a cycle of
    /// about 1 s at 0, 1 s at 1 and 2 s at 2.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0) {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1) {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2) {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) // function that detect when there is a collision
    {


        // Gatling hits wait on EnemyKnockBack (0.3 s) and place particles at the bullet; all other
        // tags wait on EnemyOnKnockBack (0.1 s) and use PointImpact. One tag per collider means
        // one branch at most per contact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {

            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP must drop before CheckHP so the check reads the updated value.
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


        // Grenade deals 26 and Splash 15, independent of player level.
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



    public void DownHP()
    {
        // With level 1, PLDamage 2.5 against MaxHP 10 means four Bullet hits finish the enemy.
        actualHP = actualHP - PLDamage;
        // The fraction may be negative; EnemyHPController clamps actualHP afterwards but not the
        // stored fraction.
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // Tags B, C, D and E add 2, 3, 5 and 6; at level 1 a BulletE hit of 8.5 needs two hits on
        // 10 HP.
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Damage is 2 × level + 0.5 and MaxHP works out to 6 × level + 4, so level 10 gives 20.5
        // and 64.
        PLDamage = (PLD * 2 + 1) - 0.5f;

        // All level bands compute the same formula, so none of them changes the result.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
    }
    public void CheckHP()
    {
        // Static flag, so a hit on any instance clears it for every instance.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            // Only hits that leave HP above zero play the damage sound.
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
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps actualHP between 0 and MaxHP, checked once per physics step.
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
        // The object is removed at the end of the frame, so the drops and score lines after this
        // still execute.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Every defeat grants 35 experience and 22 score through static PlayerScript fields.
        PlayerScript.PlayerExp += 35;
        PlayerScript.Score += 22;
    }
    IEnumerator OutOfKnockBack()
    {
        // For 0.1 s EnemyOnKnockBack stops chasing and non-gatling hits; EnemyKnockBack runs 0.3 s
        // overall and blocks gatling hits only.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    {
        // Shows pale yellow for 0.1 s, white at alpha 180/255 for 0.1 s, then ends on opaque white
        // regardless of the earlier tint.
        Color SomeColor3 = new Color(255 / 255f, 255 / 255f, 170 / 255f, 255 / 255f);
        spriteRenderer.color = SomeColor3; // jasno ¿ó³ty
        yield return new WaitForSeconds(0.1f);
        Color SomeColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 180 / 255f);
        spriteRenderer.color = SomeColor; // p³ó³przezroczysty
        yield return new WaitForSeconds(0.1f);
        Color SomeColor2 = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        spriteRenderer.color = SomeColor2; //nieprzezroczysty
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
