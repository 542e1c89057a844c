/*
 * Runs one chasing, shooting enemy in a 2D scene: Start sizes its health from
 * PlayerScript.PlayerLevel, and each FixedUpdate picks its facing and walk animation, moves it
 * toward the player, eases its health bar and may start an attack volley. Hits arrive through
 * OnTriggerEnter2D, which takes off health with one of the DownHP methods and then calls CheckHP.
 * CheckHP either plays a damage sound or, at zero health, schedules EnemyDefeat, which spawns
 * effects and drops and adds experience and score to PlayerScript. While PlayerScript.ToEvent is
 * nonzero, the chase, the walk animation and the attack all stay paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E08V3GScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public float MaxHP = 7f;
    public float actualHP;
    /// <summary>
    /// Step counter cycled by RandomizeDrop; EnemyDefeat drops an orb only when it reads 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery item only when this is exactly 1; nothing in this class sets
    /// it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them; the other
    /// flags belong to each enemy, so a hit or attack on one changes only its own state.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    public float enemySpeed = 4.5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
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
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for easing the bar. With a 0.02 s physics step it allows 2 units per step, more than
    /// the bar's whole 0-to-1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Damage base taken from the player's level in EnemyMaxHP; the bullet handlers subtract it,
    /// with a per-tag bonus for some tags.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, written by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Collider2D colaider;
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField]
    private Vector2 enemyPosition;

    private void Start()
    {
        // This setting is global to Physics2D, so it affects every object on layers 9 and 10, not
        // just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, so that health starts full at the level-based maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so each new enemy clears it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged "Player" exists when this enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // Builds a point one unit toward the player, and the horizontal test wins. Example: player
        // at (3,5), enemy at (0,0) gives (1,0) and MoveRight. Only when the x values are equal
        // does the vertical offset decide.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveLeft", value: true);
            animator.SetBool("MoveRight", value: false);
            animator.SetBool("MoveUp", value: false);
            animator.SetBool("MoveDown", value: false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveRight", value: true);
            animator.SetBool("MoveLeft", value: false);
            animator.SetBool("MoveUp", value: false);
            animator.SetBool("MoveDown", value: false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveDown", value: true);
            animator.SetBool("MoveUp", value: false);
            animator.SetBool("MoveRight", value: false);
            animator.SetBool("MoveLeft", value: false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveUp", value: true);
            animator.SetBool("MoveDown", value: false);
            animator.SetBool("MoveRight", value: false);
            animator.SetBool("MoveLeft", value: false);
        }

        // Distance to the player, used below for the chase, the close range and the attack range.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Moves at most enemySpeed × step toward the player, e.g. 4.5 × 0.02 = 0.09 units per 0.02
        // s step. The speed was set just above: zero during knockback, 4.5 otherwise.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        if (Attack)
        {
            enemySpeed = 0f;
        }

        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", value: true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar toward the last RefreshHP fraction and clamps actualHP into 0..MaxHP.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        // During an event, a distance below rangeAttack (1.5) is also below the default rangeClose
        // (2), so the last branch clears OnRange. At exactly rangeAttack the flag keeps its value.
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

        // Flips the sprite by a negative x scale and mirrors the HP canvas along with it. If the
        // player is directly above or below, the facing does not change.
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
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile at once and schedules a second after 0.5 s. Attack stays true for 3 s
    /// through CanAttack, which blocks the chase and any new volley, so this enemy fires at most
    /// one two-shot volley every 3 seconds.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove comes back after 0.5 s, and Attack is cleared 2.5 s after that.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run started while i is 0 sets i to 1 after one second, to 2 after another second and back
    /// to 0 after two more. Runs started while i is 1 or 2 end at once.
    /// </summary>
    private IEnumerator RandomizeDrop()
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
    /// Each matching hit takes health, checks for defeat, then starts knockback and the colour
    /// flash. Bonuses over PLDamage: B and C add 5, D adds 6, E adds 7. Grenade and Splash take a
    /// flat 20 and 18.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are blocked by EnemyKnockBack, which lasts 0.3 s; other bullets are blocked
        // by EnemyOnKnockBack, which lasts 0.1 s. Gatling particles also appear at the bullet, not
        // at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Object.Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Object.Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            _ = PlayerScript.OnHG;
        }
    }

    /// <summary>
    /// Each DownHP variant subtracts its amount and passes the new fraction to RefreshHP. Clamping
    /// to zero happens later in EnemyHPController, so the fraction can go below zero here.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 18f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Example at player level 5: PLDamage 10.5 + 5 = 15.5 health lost.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 6f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat is delayed 0.1 s with Invoke. A surviving hit instead plays soundDamage on
    /// audioSource.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps after the bar update, so health above MaxHP or below zero is pulled back into
        // that range each step.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawning and rewards below still run.
    /// Each defeat adds 18 experience and 16 score to the static PlayerScript totals.
    /// </summary>
    public void EnemyDefeat()
    {
        Object.Destroy(gameObject);
        Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1f)
        {
            Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 16f;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Damage is 2 × level + 0.5; e.g. level 5 gives 10.5.
        PLDamage = (PLD * 2f) + 1f - 0.5f;
        // At levels 5, 10, 15, 20 and 25, MaxHP becomes (PLDamage + 0.5) × 3 + 20; level 5 gives
        // 11 × 3 + 20 = 53. Any other level keeps the MaxHP set on the component, 7 by default.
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
    /// The first 0.1 s stops movement and non-gatling hits; gatling hits stay blocked for 0.3 s in
    /// total.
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
    /// Tints the sprite yellowish for 0.1 s, then shows it partly transparent for 0.1 s, then
    /// restores opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }

    /// <summary>
    /// Draws the vision, close and attack radii as green circles in the editor; rangeShoot and
    /// rangePersecution are not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
