/*
 * Runs one enemy's behavior on each physics step. FixedUpdate updates the health bar, takes the
 * distance to the object tagged Player, chases inside rangePersecution, turns toward the player
 * and fires a volley when OnRange holds. Trigger contacts choose a damage method by tag. CheckHP
 * then plays a hurt sound or schedules EnemyDefeat, which spawns particles, possible drops and the
 * experience and score reward. EnemyMaxHP has to run in Start before MaxHP is copied into
 * actualHP. Coroutines time the attack cooldown, the knockback windows, the hit flash and the drop
 * counter i.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires two-shot volleys at close range, takes weapon-dependent
/// damage and drops items on defeat. Its state flags belong to each instance, except the static
/// faceLeft and enemyDefeated.
/// </summary>
public class E011V3CScript : MonoBehaviour
{
    /// <summary>
    /// Looked up in Start by the Player tag; FixedUpdate reads its position on every step.
    /// </summary>
    private Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;

    public float MaxHP;

    public float enemySpeed = 3f;

    private float inicialSpeed = 2f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat drops the orb only when it reads 2.
    /// </summary>
    private int i;

    //E001 %
    public float DropRecovery;

    public float[] RandomDrop;

    /// <summary>
    /// Holds the distance between rb2D and the player, not a position; it is refreshed each
    /// FixedUpdate and compared with the range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Kept per enemy, except the static faceLeft and enemyDefeated.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a hit. It halts the chase and blocks every hit tag but BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a hit; only the BulletGatlingun branch tests it.
    /// </summary>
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

    /// <summary>
    /// PLD copies the player level, and PLDamage = 2 * PLD + 0.5 is the base damage per hit; level
    /// 15 gives 30.5.
    /// </summary>
    public float PLD;
    public float PLDamage;
   
   //Barra de vida enemigo
   public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Ratio the bar moves toward; RefreshHP writes it and EnemyHPController reads it.
    /// </summary>
    private float actualState;

    /// <summary>
    /// Bar fill rate per second. With a 0.02 s step, one MoveTowards call may move 2, more than the
    /// full 0 to 1 range, so the bar lands on its target in a single step.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // EnemyMaxHP must come first, because the lines below copy MaxHP into actualHP and divide
        // by it.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Physics2D collision settings are global, so layers 9 and 10 stop colliding for all
        // objects, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);

        actualHP = MaxHP;

        RefreshHP(actualHP / MaxHP);

        // Overwrites any Rigidbody2D set in the inspector with this object's own.
        rb2D = GetComponent<Rigidbody2D>();

        // The Vector2 converts to a Vector3 with z = 0, so this sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws NullReferenceException when no active object is tagged Player, because
        // FindGameObjectWithTag then returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Taken together, these lines leave the bar at actualHP / MaxHP, which is 1 at spawn, with
        // actualState equal to it, so no animation runs on the first step.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Called per physics step; Time.deltaTime here is the fixed step length.
    /// </summary>
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = (MaxHP).ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        //EnemyMove

        if (EnemyOnKnockBack)
        {

            // Knockback sets speed to 0; otherwise it is reset to 3 on every step, whatever the
            // inspector holds.
            enemySpeed = 0;

        }
        else if (!EnemyOnKnockBack)
        {

            enemySpeed = 3f;

        }

        // Chasing requires the player inside rangePersecution, no knockback, no active volley and
        // ToEvent equal to 0. At 3 units/s with a 0.02 s step, each move covers 0.06 units.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            Vector2 targetEnemy = new Vector2(player.position.x, player.position.y);

            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetEnemy, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);

        }

        if (playerPos <= rangeClose)
        {

            enemySpeed = 0;

        }
        else
        {

            enemySpeed = 3f;
        }

        //EnemyRange

        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {

            // OnRange is set inside rangeAttack when ToEvent is 0 and cleared beyond it. At
            // exactly rangeAttack, or inside it with ToEvent not 0 and the player beyond
            // rangeClose, it keeps its old value.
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

        //FlipSprite

        if (player.position.x < transform.position.x)
        { //Player Left

            // The body is mirrored by the sign of its x scale, and the canvas x scale follows that
            // sign. Equal x positions change nothing.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

        }
        else if (player.position.x > transform.position.x)
        {  //Player Right

            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        //Atacking

        Attacking();

        // A new RandomizeDrop run begins on every physics step; RandomizeDrop explains how the
        // runs overlap.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile at once and one more 0.5 s later. CanAttack holds Attack true for 3 s,
    /// which also stops the chase, so volleys start no more than once every 3 s.
    /// </summary>
    private void Attacking()
    {

        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {

            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }

    }

    private void SpawnProjectil()
    {

        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

    }

    /// <summary>
    /// Restores CanMove after 0.5 s and clears Attack 2.5 s later.
    /// </summary>
    private IEnumerator CanAttack()
    {

        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// Starting with i at 0, a run sets i to 1 after 1 s, to 2 after another 1 s and to 0 after 2 s
    /// more. Runs started with i at 1 or 2 finish immediately, while runs started on successive
    /// steps with i at 0 overlap and each set i on its own timeline.
    /// </summary>
    private IEnumerator RandomizeDrop()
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

                    yield return new WaitForSeconds(2f);
                    i = 0;

                }

            }

        }

    }


    /// <summary>
    /// Every tag leads to one damage call, then CheckHP, knockback and the flash. BulletGatlingun
    /// spawns particles at the bullet's transform and uses the 0.3 s EnemyKnockBack gate; the
    /// others spawn at PointImpact behind the 0.1 s EnemyOnKnockBack gate.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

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

        if (col.tag == "Player")
        {

            if (PlayerScript.OnHG == 0)
            {

                
            }

        }

    }

    /// <summary>
    /// Damage for the Bullet and BulletGatlingun tags. The other methods add a flat bonus to
    /// PLDamage (BulletB and BulletD +3, BulletC +2, BulletE +6) or subtract a fixed amount
    /// (Grenade 12, Splash 9). At level 10 a BulletC hit removes 22.5.
    /// </summary>
    public void DownHP()
    {

        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPG()
    {

        actualHP -= 12;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPS()
    {

        actualHP -= 9;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb()
    {

        actualHP -= (PLDamage) + 3;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPc()
    {

        actualHP -= (PLDamage) + 2;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {

        actualHP -= (PLDamage) + 3;

        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe()
    {

        actualHP -= (PLDamage) + 6;

        RefreshHP(actualHP / MaxHP);

    }

    //Check

    public void CheckHP()
    {

        // At zero or below, EnemyDefeat runs after 0.1 s; above zero, soundDamage plays.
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

    //Barra de vida enemigo
    public void RefreshHP(float healthPercentage)
    {

        // Stores the ratio only; the bar catches up in EnemyHPController.
        actualState = healthPercentage;

    }

    /// <summary>
    /// Moves the bar, then clamps HP into 0..MaxHP. The ratio passed earlier was unclamped, but
    /// Image.fillAmount keeps itself within 0..1, so a negative ratio shows an empty bar.
    /// </summary>
    private void EnemyHPController()
    {

        if (EnemyHPBarr.fillAmount != actualState)
        {

            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        }

        if (actualHP >= MaxHP){

            actualHP = MaxHP;

        }
        
        if (actualHP < 0)
        {

            actualHP = 0;

        }

    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the spawns below still run and can read the
    /// transforms. The orb depends on i being 2 and the recovery item on DropRecovery equaling 1;
    /// experience always gains 20 and score 36.
    /// </summary>
    public void EnemyDefeat()
    {

        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2) { 

            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); 
        
        }

        if (DropRecovery == 1)
        {

            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }

        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    /// <summary>
    /// MaxHP = (PLDamage + 0.5) * k + 50, with k = 7, 6, 5, 3, 2 at levels 5, 10, 15, 20, 25. Level
    /// 5: 11 * 7 + 50 = 127. Level 20: 41 * 3 + 50 = 173. At any other level MaxHP keeps its
    /// serialized value.
    /// </summary>
    private void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {

            MaxHP = ((PLDamage + 0.5f) * 7) + 50;

        }
        if (PlayerScript.PlayerLevel == 10)
        {

            MaxHP = ((PLDamage + 0.5f) * 6) + 50;

        }
        if (PlayerScript.PlayerLevel == 15)
        {

            MaxHP = ((PLDamage + 0.5f) * 5) + 50;

        }
        if (PlayerScript.PlayerLevel == 20)
        {

            MaxHP = ((PLDamage + 0.5f) * 3) + 50;

        }
        if (PlayerScript.PlayerLevel == 25)
        {

            MaxHP = ((PLDamage + 0.5f) * 2) + 50;

        }

    }

    /// <summary>
    /// Runs from separate hits overlap, so an older run may clear a flag while a newer one still
    /// waits.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {

        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    /// <summary>
    /// Shows a tinted color and then translucent white for 0.1 s each, and ends on opaque white
    /// regardless of the sprite's earlier color.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {

        Color colorDisparado = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = colorDisparado;
        yield return new WaitForSeconds(0.1f);

        Color colorDisparado2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = colorDisparado2;
        yield return new WaitForSeconds(0.1f);

        Color colorOriginal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorOriginal;

    }

    /// <summary>
    /// Draws Scene view circles for four range fields, visible only in the editor.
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
