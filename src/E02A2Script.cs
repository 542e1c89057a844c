/*
 * Drives one ranged enemy: each physics step it chases the player within rangePersecution, faces
 * them and, inside rangeAttack, fires two projectiles 0.5 s apart, then neither attacks nor chases
 * for 3 s. Player shots arriving as triggers subtract a fixed amount per tag, open short knockback
 * windows and flash the sprite; at zero HP the defeat is scheduled, which spawns particles and
 * drops and adds level experience and points. Start settles MaxHP from a table keyed on player
 * level, and applies a one-time speed cut for a purchased upgrade, before anything reads them. The
 * HP bar eases toward a stored fraction, and faceLeft and enemyDefeated are static and shared by
 * all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E02A2Script : MonoBehaviour
{
    /// <summary>
    /// Start replaces this through EnemyMaxHP, whose level ranges join without gaps.
    /// </summary>
    public float MaxHP = 7f;
    private Transform player;
    /// <summary>
    /// Chase speed in units per second. Start lowers it by 1 when the upgrade is bought, so 2.5
    /// becomes 1.5; FixedUpdate copies it into enemySpeed outside knockback.
    /// </summary>
    public float enemyStandardSpeed = 2.5f;
    /// <summary>
    /// Only the gizmos use rangeVision; the other three radii steer FixedUpdate.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;
    private float inicialSpeed = 2f;
    private float speed = 100f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float enemySpeed;
    /// <summary>
    /// Speed used during knockback; it is 0 unless set in the inspector.
    /// </summary>
    public float closeSpeed;
    /// <summary>
    /// Cycled 0, 1, 2 by RandomizeDrop; an orb drops only if it is 2 at defeat.
    /// </summary>
    private int i;
    /// <summary>
    /// The recovery item drops only when this is exactly 1; this class never sets it.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static: holds the facing of whichever instance ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit, blocking the chase and every shot but gatling rounds; the next
    /// flag lasts 0.3 s and blocks only gatling rounds.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction; EnemyHPController moves the bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    /// <summary>
    /// The upgrade is checked once per enemy at spawn, so a later purchase does not slow enemies
    /// that are already alive.
    /// </summary>
    private void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }

        // Disables collisions between layers 9 and 10 for the whole physics world, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be decided before actualHP copies it, and it must not be zero, because the
        // fill fractions divide by it.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // A scene with no Player-tagged object makes this throw, and every later step fails as
        // well.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These lines end with the fill at actualHP / MaxHP = 1 and a matching target, so the bar
        // starts full without easing.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Speed is chosen before the chase move, and OnRange before Attacking reads it.
    /// </summary>
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Moves at most enemySpeed * deltaTime per step, 2.5 * 0.02 = 0.05 units, or 0.03 with the
        // upgrade, and never past the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPosition = new Vector2(player.position.x, player.position.y);
            Vector2 nextPosition = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(nextPosition);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // Below rangeAttack with no event, OnRange is set; beyond rangeAttack it is cleared.
        // During an event, only a player inside rangeClose clears it, and at exactly rangeAttack
        // nothing changes.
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

        // The test uses <=, so an enemy level with the player in x turns left.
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

        // A new run starts every step; only runs that begin while i is 0 wait and advance it, and
        // these overlap, so i at defeat depends on all of them.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Fires one projectile now and one 0.5 s later, and blocks further attacks and the chase until
    /// CanAttack clears Attack 3 s later.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {

            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Looked up by this string, so renaming SpawnProjectil silently drops the second shot.
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A single run takes i from 0 to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s; a run
    /// started when i is not 0 ends at once.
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
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Each tag runs particles, damage, death check, knockback and flash. Hits inside their window
    /// are ignored with no damage. Gatling rounds use the 0.3 s flag and spawn particles at the
    /// round; all others use the 0.1 s flag and PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {

            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                // Damage comes first so CheckHP sees the new HP.
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Bullet")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletB")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Grenade")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash")
        {

            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

    }

    /// <summary>
    /// A basic shot deals a fixed 27 against MaxHP 22 to 29: below level 25 one shot defeats the
    /// enemy, while at 25 or above it leaves 2 HP.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 27;
        RefreshHP(actualHP / MaxHP);

    }
    /// <summary>
    /// Grenades deal 25 and splash 15, so at level 25 and above (MaxHP 29) neither defeats the
    /// enemy in one hit.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// B deals 17, C 18, D 23 and E 24. Below level 5 (MaxHP 22), D and E defeat the enemy in one
    /// hit, while B leaves 5 HP and C leaves 4.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= 17;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPc()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPd()
    {
        actualHP -= 23;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe()
    {
        actualHP -= 24;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Below 5 gives 22, 5 to 9 gives 23, 10 to 14 gives 25, 15 to 19 gives 26, 20 to 24 gives 27,
    /// and 25 or more gives 29.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 22;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = 23;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = 25;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = 26;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = 27;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 29;
        }
    }

    /// <summary>
    /// Defeat waits 0.1 s through Invoke; nameof keeps the call correct if EnemyDefeat is renamed.
    /// Otherwise the damage sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke(nameof(EnemyDefeat), 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// A negative fraction after an overkill is harmless, because Unity's Image clamps fillAmount
    /// to 0..1.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Eases the fill toward actualState, then clamps actualHP into 0..MaxHP after the damage
    /// methods have already reported their unclamped fraction.
    /// </summary>
    private void EnemyHPController()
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
    /// Unity removes the object only at the end of the frame, so the Instantiate calls below still
    /// read valid transforms. Adds 15 LevelExp and 12 LevelPoints.
    /// </summary>
    public void EnemyDefeat()       //Metódo do Morrer do Enemy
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


        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// Clears the 0.1 s window first and the 0.3 s window last; a run from an earlier hit can clear
    /// a flag that a later hit has just set.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// The constants are 170/255 and 180/255: a yellow tint for 0.1 s, then translucent white for
    /// 0.1 s, then opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color colourDamage = new Color(1, 1, 0.66666667f, 1);
        spriteRenderer.color = colourDamage;
        yield return new WaitForSeconds(.1f);
        Color startColour = new Color(1, 1, 1, 0.70588235f);
        spriteRenderer.color = startColour;
        yield return new WaitForSeconds(.1f);
        Color startColourB = new Color(1, 1, 1, 1);
        spriteRenderer.color = startColourB;
    }

    /// <summary>
    /// Editor-only circles; rangeVision is drawn here but moves nothing.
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
