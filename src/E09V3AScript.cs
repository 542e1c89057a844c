/*
 * Drives one ranged enemy: each physics step it picks a walk animation toward the player, chases
 * within rangePersecution, faces the player and fires a two-shot volley when close enough. Trigger
 * hits subtract a fixed damage per projectile tag, start a short knockback and flash, and either
 * play a hurt sound or schedule EnemyDefeat. The HP bar eases its fill toward the target fraction
 * stored by RefreshHP. On defeat the object is destroyed, may drop an orb or recovery item, and
 * grants experience and score. Start and EnemyDefeat keep the global enemy count in
 * StageTimeScript balanced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
/// <summary>
/// Every bool declared static here is shared by all instances of this enemy; attack and knockback
/// state are kept per enemy.
/// </summary>
public class E09V3AScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Inspector default; EnemyMaxHP in Start replaces it only when the player level is exactly 5,
    /// 10, 15, 20 or 25.
    /// </summary>
    public float MaxHP = 7f;
    public float actualHP;
    /// <summary>
    /// Timer step that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat drops an orb only while
    /// it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// A recovery item spawns on defeat only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate of the HP bar fill per second; at 100 with the default 0.02 s physics step a move
    /// covers 2 fill units, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange = false;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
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
    public float PLD = 0f;
    public float PLDamage = 0f;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, written by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField]
    private Vector2 enemyPosition;
    void Start()
    {
        // Counted here and uncounted in EnemyDefeat, so a destroyed enemy leaves the stage total
        // unchanged.
        StageTimeScript.NoEnemiesOnField += 1;
        // Turns off collisions between layers 9 and 10 for the whole physics world, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is copied from MaxHP so a level-scaled maximum is used.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Start resets this enemy's flags, and the shared enemyDefeated for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        // These steps end with the bar full, since actualHP equals MaxHP at this point and the
        // ratio is 1.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // Horizontal offset wins: the vertical cases are only reached when the x positions are
        // exactly equal, so enemyPosition is one unit toward the player on a single axis.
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
        // Animation flags change only when no event is running (ToEvent is 0); during an event the
        // last walk direction stays set.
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
        // Knockback freezes speed before the chase below, so a hit stops movement for the 0.1 s
        // that EnemyOnKnockBack stays true.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Chases in a straight line toward the player, blocked during knockback, during an attack
        // volley and during events.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5;
        }
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 5;
        }
        animator.SetBool("Move", true);
        // MaxHP is shown as text every step, so a change to it appears on the bar at once.
        EnemyMaxHPtext.text = "" + MaxHP;
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        // Within rangeAttack outside an event marks the player in range; during an event a
        // distance under rangeClose clears it instead.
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
        // Horizontal scale 1 faces left and -1 faces right; the HP canvas gets the opposite sign
        // at 0.2 scale. Equal x leaves the facing as it was.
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
        int RanDrop = Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Fires one projectile at once and a second after 0.5 s; Attack stays true for 3 s, so a new
    /// volley can start at most every 3 s.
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
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Movement is allowed again after 0.5 s, and the next volley is allowed after a further 2.5 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Waits 1 s, sets i to 1, waits 1 s, sets it to 2, waits 2 s and resets it to 0, making one 4
    /// s cycle.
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
    /// Each damaging tag subtracts HP, checks for defeat, then starts knockback and the hit flash.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are blocked by the longer 0.3 s EnemyKnockBack window and spawn particles
        // at the bullet itself; every other tag is blocked only by the 0.1 s EnemyOnKnockBack and
        // uses PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "Player")
        {
            var temporalvar = PlayerScript.OnHG;
        }
    }
    /// <summary>
    /// Damage amounts are fixed, from 21 up to 45. Example at player level 10: MaxHP 48, one hit of
    /// 21 leaves 27 and a target fill of 27 / 48 = 0.5625.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 21;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 27;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 36;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 38;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 45;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At zero or below, the defeat runs 0.1 s later; otherwise the hurt sound plays. A second
    /// lethal hit in that gap schedules the defeat again.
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
        actualState = healthPercentage;
    }
    /// <summary>
    /// Besides easing the bar, clamps actualHP into the range 0 to MaxHP. This runs every physics
    /// step, after any damage already applied.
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
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat grants 18 experience and 16 score, whatever the enemy's maximum HP.
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16f;
        StageTimeScript.NoEnemiesOnField -= 1;
    }
    /// <summary>
    /// Levels between the listed ones keep the inspector value; for example level 7 gives the
    /// default 7, not 45.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 45f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 48f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 57f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 64f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 69f;
        }
    }
    /// <summary>
    /// Sets both knockback flags, clears EnemyOnKnockBack after 0.1 s and EnemyKnockBack 0.2 s
    /// later.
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
    /// Flashes a yellow tint, then a translucent white, then restores full opaque white, taking 0.2
    /// s in total.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorHit = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = colorHit;
        yield return new WaitForSeconds(0.1f);
        Color colorHit2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = colorHit2;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = Normal;
    }
    /// <summary>
    /// In the editor, draws the vision, close and attack radii around the enemy; the chase radius
    /// is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
