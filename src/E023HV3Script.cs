/*
 * Drives a 2D enemy that chases the player within a pursuit radius, turns and animates toward
 * them, fires projectiles when close enough, and loses health when hit by tagged trigger
 * colliders. Each physics step, FixedUpdate picks a facing, moves through the rigidbody, updates
 * the range flags, mirrors the body and health canvas, and calls Attacking. Hits pass through
 * OnTriggerEnter2D to a damage method and then to CheckHP, and start the knockback and flash
 * coroutines. RefreshHP stores a target fill that EnemyHPController eases the bar toward. Start
 * derives max HP and base hit damage from the player level; faceLeft and enemyDefeated are static,
 * so every instance writes the same values.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class E023HV3Script : MonoBehaviour
{
    private Transform player;
    public float MaxHP = 7;
    public float enemySpeed = 3.0f;
    public float rangeVision = 7.0f;
    public float rangeClose = 2.0f;
    public float rangeShoot = 1.0f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5.0f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private float inicialSpeed = 2.0f;
    /// <summary>
    /// Rate for easing the health bar fill; it is multiplied by the step time, so any step longer
    /// than 0.01 s moves the fill by at least 1, the bar's whole range, in a single step.
    /// </summary>
    private float speed = 100.0f;
    public float actualHP;
    public float enemyStandardSpeed;
    public float closeSpeed;
    /// <summary>
    /// Cycles 0, 1, 2, 0 through RandomizeDrop; EnemyDefeat spawns the orb only while it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// Static, so with several of these enemies it holds whatever the last one to update wrote.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    [SerializeField] private Vector2 enemyPosition;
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
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1;
        }
        else
        {
            enemyStandardSpeed -= 0;
        }
        // This is a global physics setting: it affects every object on these two layers, not only
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, so the enemy starts with the level-based maximum rather
        // than the inspector value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Requires an object tagged Player in the scene; if none exists, the lookup returns null
        // and reading transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //DEFINIR BARRA DE VIDA
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); //Perceptual Smoothing
        EnemyHPBarr.fillAmount = 1f;
        // Together with RefreshHP below, this leaves the fill and its target both at 1, so
        // EnemyHPController has nothing to animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        //DIRECÇÃO DO INIMIGO
        if (player.position.x < transform.position.x)
        {
            // Horizontal difference wins; vertical directions are used only when the x positions
            // are exactly equal. Example: player at (3,5), enemy at (0,0) gives a point one unit
            // to the right, so MoveRight is set.
            enemyPosition = new Vector2(transform.position.x - 1.0f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1.0f, transform.position.y);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1.0f);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1.0f);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        // While PlayerScript.ToEvent is nonzero, none of these branches run and the animator keeps
        // its last direction.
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
        //DISTÂNCIA DO JOGADOR
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemyStandardSpeed = enemySpeed;
        }
        ////VISÃO DO INIMIGO
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // MoveTowards caps each step at enemySpeed times the step time (3 × 0.02 = 0.06 units) and
        // never passes the target, so the enemy stops on the player rather than overshooting.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 enemy = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemy);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3.0f;
        }
        // These checks run after the rangeClose check, so they decide the speed for the next step:
        // 0 while an attack is running, 3 otherwise.
        if (Attack)
        {
            enemySpeed = 0.0f;
        }
        if (!Attack)
        {
            enemySpeed = 3.0f;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // The health canvas is placed one unit above CanvasPos in world space each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        // At exactly rangeAttack, none of the first two tests match and OnRange keeps its previous
        // value.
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
        // The body is mirrored by a negative x scale, and the canvas x scale is flipped alongside
        // it.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Attack acts as a latch: once set, it blocks new attacks and pursuit until CanAttack clears
    /// it 3 s later. One projectile fires at once and a second follows 0.5 s later.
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
    /// <summary>
    /// Called by name through Invoke, so renaming this method breaks the delayed shot without any
    /// compile error.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Restores CanMove after 0.5 s and clears Attack after 3 s in total, which sets the gap
    /// between volleys.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A run that starts while i is 0 sets i to 1 after 1 s, to 2 after 2 s, and back to 0 after 4
    /// s. Runs started while i is not 0 end immediately. A defeat during the window where i is 2
    /// drops the orb.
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
    /// Each tag is checked separately. Gatling bullets are gated by EnemyKnockBack, which lasts 0.3
    /// s, and spawn particles at the bullet itself. All other tags are gated by EnemyOnKnockBack,
    /// which lasts 0.1 s, and spawn particles at PointImpact. For example, after a hit at t = 0, a
    /// Bullet can hit again from t = 0.1, but a Gatling bullet only from t = 0.3.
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
        if (col.tag == "Player")
        {
            bool Heat = PlayerScript.OnHG != 0;
        }
    }
    /// <summary>
    /// Damage per source: PLDamage for Bullet and Gatling, plus 3 for B and D, plus 2 for C, and
    /// plus 6 for E. Grenade (12) and Splash (9) are fixed and do not depend on level. HP can go
    /// below 0 here; EnemyHPController clamps it to 0 on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 12f;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 9f;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP((actualHP) / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP((actualHP) / MaxHP);
    }
    /// <summary>
    /// PLDamage = 2 × level + 0.5. At level 3 it is 6.5, so MaxHP = 7 × 3 + 1 = 22. At level 20 it
    /// is 40.5, so MaxHP = 41 × 2 + 1 = 83. Levels above 4 that are not 5, 10, 15, 20 or 25 leave
    /// MaxHP at its inspector value.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (((PLD * 2) + 1) - 0.5f);
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (((PLDamage + 0.5f) * 3) + 1);
        }
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (((PLDamage + 0.5f) * 3) + 1);
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (((PLDamage + 0.5f) * 3) + 1);
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (((PLDamage + 0.5f) * 3) + 1);
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (((PLDamage + 0.5f) * 2) + 1);
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (((PLDamage + 0.5f) * 1) + 1);
        }
    }
    /// <summary>
    /// Defeat is delayed 0.1 s through Invoke by name; otherwise the damage clip plays.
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
    /// Only records the target fraction; the bar itself moves later in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// Runs every physics step from FixedUpdate. It eases the fill toward the target, then clamps
    /// actualHP to the range 0 to MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); //Perceptual Smoothing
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
    /// Destroy takes effect at the end of the frame, so the particle spawns, drops and reward
    /// updates below still run. The orb needs i to be 2, and the recovery drop needs DropRecovery
    /// to be exactly 1.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject, 0);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12;
    }
    IEnumerator OutOfKnockBack()
    {
        // Both flags belong to this instance, so a hit on one enemy of this type sets the knockback
        // state for that enemy only.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Tints the sprite yellowish for 0.1 s, then shows it white at about 70% opacity for 0.1 s,
    /// then sets it back to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color changeColor = new Color(1.0f, 1.0f, 0.6666667f);
        spriteRenderer.color = changeColor;
        yield return new WaitForSeconds(0.1f);
        Color transparentColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = transparentColor;
        yield return new WaitForSeconds(0.1f);
        Color noColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = noColor;
    }
    /// <summary>
    /// Editor-only view of four of the ranges as green circles around the enemy; rangeShoot is not
    /// drawn.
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
