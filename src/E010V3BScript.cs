/*
 * A 2D enemy that chases the player inside a pursuit radius and fires two projectiles when close.
 * It loses HP by the tag of each projectile that hits it, and on death it spawns effects and
 * possible drops and awards experience and score. Start registers the enemy in StageTimeScript's
 * on-field count, sets max HP from the player's level and fills the HP bar. Each FixedUpdate then
 * runs movement, move animation, facing, the HP bar and the attack check. OnTriggerEnter2D
 * subtracts HP, and CheckHP schedules EnemyDefeat at zero HP, which undoes the count. Pursuit,
 * move animations and attacks only happen while PlayerScript.ToEvent is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E010V3BScript : MonoBehaviour
{
    private Transform player;
    /// <summary>
    /// Default that stays in use when the player's level is not one of the exact values matched in
    /// EnemyMaxHP.
    /// </summary>
    public float MaxHP = 7;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public float enemySpeed = 3;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public  Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    private float inicialSpeed = 2;
    /// <summary>
    /// Drop-cycle counter stepped 0, 1, 2, 0 by RandomizeDrop and shared by all of its running
    /// coroutines; EnemyDefeat drops an orb only while it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;//Distancia entre el Enemigo y el Jugador 

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance; the other flags belong to
    /// each enemy. Each Start resets enemyDefeated for all instances and the others for itself.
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
    /// <summary>
    /// Rate for the HP bar's MoveTowards; with a 0.02 s physics step it allows a change of 2 per
    /// step, more than the whole 0–1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;
    private Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, written by RefreshHP and approached in
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Point one unit from the enemy toward the player, used only to pick the move animation;
    /// serialized, so it shows in the inspector.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

    /// <summary>
    /// EnemyMaxHP must run before actualHP is set, so the level-based maximum is the one copied.
    /// </summary>
    void Start()
    {
        // Matched by the decrement in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField += 1;
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // FindGameObjectWithTag returns null when no object has the tag, so a scene without a
        // "Player" object throws here.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Since actualHP equals MaxHP, these lines end with a full bar, and RefreshHP(1) sets the
        // target to match, so EnemyHPController leaves the bar alone until the first hit.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // The horizontal offset wins; a vertical offset is chosen only when the x positions are
        // equal, and the enemy's own position when both match.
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

        // enemyPosition differs from the enemy along one axis only, so exactly one move bool turns
        // on; during an event, or when the positions match, the bools keep their last values.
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
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // This branch excludes knockback, so the speed here is always 3. Inside FixedUpdate
        // Time.deltaTime is the fixed step, so at 0.02 s the enemy moves at most 0.06 units per
        // step. Attack being true stops pursuit for the whole cooldown.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) /*MovimIENTO AL JUGADOR SI ESTA EN RANGO*/
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        // After these checks enemySpeed ends as 0 while Attack is true and 3 otherwise; the next
        // step recomputes it from knockback before moving.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }
        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 3;
        }
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        // With the defaults (rangeAttack 1.5, rangeClose 2): at 1.2 with no event OnRange is true;
        // at 1.2 during an event the third branch runs since 1.2 < 2, giving false; at exactly 1.5
        // it keeps its previous value.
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
        // The canvas x scale takes the same sign as the body's; equal x leaves both unchanged.
        // faceLeft is static, so the last enemy to update sets it.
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
        // Runs after OnRange has been updated for this step.
        Attacking();

        // A new RandomizeDrop coroutine starts every physics step; those started while i is not 0
        // end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// One volley: a projectile now and another 0.5 s later. Attack blocks both re-entry and
    /// pursuit until CanAttack clears it.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by name, so this string must match SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, as the second shot fires; Attack clears 3 s after the volley
    /// began, which caps the rate at one volley per 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Coroutine that set i: 0 for 1 s, then 1 for 1 s, then 2 for 2 s. Coroutines started in
    /// successive steps overlap and each writes i on its own schedule.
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
    /// Each matching tag spawns hit particles, subtracts HP, checks for death, and starts knockback
    /// and the color flash. "BulletGatlingun" is gated by the 0.3 s EnemyKnockBack window and
    /// places particles at the projectile; the other tags use the 0.1 s EnemyOnKnockBack window and
    /// PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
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
    }
    /// <summary>
    /// Damage per tag: 26 for this and Bullet, 28 Grenade, 25 Splash, 34 B, 45 C, 52 D, 57 E. With
    /// MaxHP 60 one BulletC hit leaves 15, a fraction of 0.25; a second takes HP to -30.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 26;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    public void DownHPG()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    public void DownHPS()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    public void DownHPb()
    {
        actualHP = actualHP - 34;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }

    public void DownHPc()
    {
        actualHP = actualHP - 45;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    public void DownHPd()
    {
        actualHP = actualHP - 52;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    public void DownHPe()
    {
        actualHP = actualHP - 57;
        RefreshHP(actualHP / MaxHP); // para pasarle la cantidad de porcentaje HP a la barra 
    }
    /// <summary>
    /// Resets the static enemyDefeated for every instance. Death is run through Invoke with a 0.1 s
    /// delay; surviving hits play the damage sound instead.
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
    /// Only stores the target. The fraction can be negative, such as -30/60, because
    /// EnemyHPController clamps actualHP later; Image.fillAmount clamps what it receives to 0–1.
    /// </summary>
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

        // Clamps actualHP to 0..MaxHP after its fraction has already gone to RefreshHP.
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
    /// Destroy takes effect at the end of the frame, so the spawns and reward updates below still
    /// run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // An orb drops only if i is 2 at this moment, so whether it drops depends on when the
        // enemy dies within the cycle.
        if (i == 2) { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }
        if (DropRecovery == 1) { Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); }

        PlayerScript.PlayerExp += 25;
        PlayerScript.Score += 12;
        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// Matches only the exact levels 5, 10, 15, 20 and 25; at level 7 the inspector value stays. At
    /// level 10 MaxHP is 63, and one BulletE hit (57) leaves 6.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 60;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 63;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 69;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 74;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 79;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s, halting pursuit and gating most tags. EnemyKnockBack lasts 0.3
    /// s and gates "BulletGatlingun".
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
    /// Flash: a tint with reduced blue for 0.1 s, then white at partial alpha for 0.1 s, then the
    /// normal color.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color ColorGrey = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = ColorGrey;
        yield return new WaitForSeconds(0.1f);
        Color ColorGreyAlpha = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ColorGreyAlpha;
        yield return new WaitForSeconds(0.1f);
        Color ColorNormal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorNormal;
    }

    /// <summary>
    /// Draws four of the range radii around the enemy in the editor; rangeShoot is not drawn.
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
