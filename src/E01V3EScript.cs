/*
 * Controls one enemy that follows the player within a set distance, derives its HP and damage
 * taken from the player's level, and answers projectile hits by tag with damage, a short pause and
 * a color flash. Defeat spawns particles and optional drops and adds experience and score to
 * PlayerScript's static fields. Start fixes MaxHP and the bar target. FixedUpdate moves the enemy,
 * sets OnRange and facing, and eases the HP image toward actualState, which damage methods update
 * through RefreshHP. CheckHP schedules EnemyDefeat by name once HP is at or below zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01V3EScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Cycled by RandomizeDrop; the orb spawns on defeat only while it holds 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Shared by all instances of this class, so each one's FixedUpdate overwrites the others'
    /// value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float rangePersecution = 5f;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    private float inicialSpeed = 2f;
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
    /// <summary>
    /// Equals 2 * level + 0.5, for example 20.5 at level 10.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Ratio the bar moves toward; damage methods change it only through RefreshHP.
    /// </summary>
    float actualState;
    /// <summary>
    /// Rate of the fill change per second, so a single fixed step usually crosses the full 0..1
    /// span.
    /// </summary>
    float speed = 100f;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Applies to the whole physics world: layers 9 and 10 stop colliding for every object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // A zero MaxHP would make this ratio not a number.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // An object tagged Player must already exist here; its position is read each fixed step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Fill and target are both the exact HP ratio, so the first EnemyHPController call leaves
        // the bar still.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);


        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }
        // Moves toward the player only inside rangePersecution, when not knocked back or
        // attacking, and while ToEvent is 0. Each step is limited to enemySpeed * deltaTime and
        // stops at the player's position.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);            
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }
        // Below rangeAttack with no event OnRange becomes true, and above rangeAttack it becomes
        // false. The final branch runs only during an event, so at exactly rangeAttack, or between
        // rangeClose and rangeAttack during an event, the flag keeps its previous value.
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
            
        // Sprite and HP canvas x scales change sign together toward the player; nothing changes at
        // equal x.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3 (1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale= new Vector3 (-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Starts a coroutine each fixed step; those started while i is not 0 end at once.
        StartCoroutine(RandomizeDrop());
        int RandomDropNumber = Random.Range(0, RandomDrop.Length);
    }   

    /// <summary>
    /// Spawns a projectile at once and another after 0.5 s. Attack then blocks chasing and further
    /// volleys for 3 s through CanAttack.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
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
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Steps i to 1 after 1 s, to 2 after another 1 s, and to 0 after 2 s more. Copies started
    /// during the same second write the same values slightly later, so the phases overlap.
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
    /// Only one branch can match a given collider's tag; each applies damage, checks death, then
    /// starts knockback and flash.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // Uses the 0.3 s EnemyKnockBack guard and the bullet's own position; the other tags use
        // the 0.1 s guard and PointImpact.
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
    /// Variants add 9, 9, 7 or 5 to PLDamage, while Grenade and Splash take a flat 28 and 25. At
    /// level 10 (PLDamage 20.5, MaxHP 47) two BulletB hits leave 47 - 59 = -12.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPG()
    {
        actualHP = actualHP - 28f;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPS()
    {
        actualHP = actualHP - 25f;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb()
    {
        actualHP = actualHP - PLDamage + -9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - PLDamage + -9f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - PLDamage + -7f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - PLDamage + -5f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later through Invoke by name; otherwise the damage
    /// sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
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
    /// Stores the ratio without clamping; EnemyHPController animates the bar toward it.
    /// </summary>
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

        // Clamping happens here, a step after damage, so a target ratio below zero can already be
        // stored.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP <= 0f)
        {
            actualHP = 0f;
        }

    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so particles, drops, the 15 experience and the
    /// 10 score still happen.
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
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position,SpawnDropRecovery.rotation);

        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 15;
        PlayerScript.Score = PlayerScript.Score + 10;
    }

    /// <summary>
    /// For levels 5, 10, 15, 20 and 25 MaxHP becomes 4 * level + 7, for example 67 at level 15;
    /// other levels keep the inspector's MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;
        }
    }

    /// <summary>
    /// An older copy clearing the flags can end a newer hit's window early.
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
    /// Shows a tint for 0.1 s, then partly transparent white for 0.1 s, then always ends at opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color oldColor = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = oldColor;
        yield return new WaitForSeconds(0.1f);
        Color stadyColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = stadyColor;
    }

    /// <summary>
    /// Shows four of the ranges as wire circles in the scene view; rangeShoot is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }


}
