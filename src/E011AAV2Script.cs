/*
 * Runs one ranged enemy that chases the player, fires projectiles and takes damage from the
 * player's shots. Each physics step FixedUpdate eases the HP bar, measures the distance to the
 * player, moves toward them inside rangePersecution, updates OnRange and facing, then calls
 * Attacking. Trigger hits subtract a fixed amount per tag, pass the new fraction to RefreshHP and
 * call CheckHP, which schedules EnemyDefeat once HP reaches zero. Coroutines time the knockback,
 * the attack cooldown, the hit flash and the counter i that decides the orb drop. Start must run
 * first, because it sizes MaxHP from the player level and finds the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E011AAV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Used only when the player's level matches none of the exact values checked in EnemyMaxHP;
    /// otherwise it is overwritten before actualHP is filled.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;
    /// <summary>
    /// Drop counter that RandomizeDrop steps 0, 1, 2 and back to 0; EnemyDefeat spawns the orb only
    /// if it reads 2 at death.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 3f; // Walk Speed
    private float inicialSpeed = 2f;
    public float rangeVision = 6;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 5f;
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them. Other
    /// flags belong to each enemy, so knockback or an attack stops chasing and firing for it alone.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false; // Rango de ataque
    public bool Attack = false;  //Atacando con el arma
    public static bool enemyDefeated = false; //Variable para derrotar el enemigo
    public bool EnemyOnKnockBack = false; //Enemigo retrocediendo
    public bool EnemyKnockBack = false; // enemigo puede retrocedre
    public bool CanMove = true;  // Enemigo puede moverse
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; //Apariencia de destrucción
    public GameObject HitParticlesPrefab; //Apariencia de choque
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;  // Posición de colisión

    /// <summary>
    /// Step factor for the HP bar: the fill moves by Time.deltaTime * 100 per call. With a 0.02 s
    /// physics step that is 2, more than the whole 0..1 range, so the bar reaches its target in one
    /// call.
    /// </summary>
    private float speed = 100f;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr; RefreshHP writes it and EnemyHPController moves the
    /// visible fill toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    private void Start()
    {
        // Adds this enemy to the shared on-field count; in this class only EnemyDefeat takes it
        // back off.
        StageTimeScript.NoEnemiesOnField++;
        // This changes the global layer collision matrix, so it affects every body on those two
        // layers, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, so the enemy starts at the level-adjusted maximum.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged Player exists when this enemy starts, because .transform is
        // read from the search result.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        // actualHP equals MaxHP here, so the bar starts full at ratio 1, and actualState gets the
        // same value so the controller has nothing to animate.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Straight-line distance in world units; every range test below compares against this one
        // value.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // Chases only inside rangePersecution, while not knocked back, not in an attack cycle and
        // while PlayerScript.ToEvent is 0. At speed 3 and a 0.02 s step the body moves 0.06 units
        // toward the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            // MovePosition moves the Rigidbody2D through the physics engine instead of setting the
            // transform directly.
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }
        // OnRange is left unchanged in two cases: exactly at rangeAttack, or below rangeAttack but
        // at least rangeClose while ToEvent is not 0. Below rangeClose with an event active, it is
        // cleared.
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
        // Body x scale is 1 when the player is to the left and -1 when to the right; an equal x
        // leaves scale and faceLeft as they were. The HP canvas takes the opposite x sign at 0.2
        // size.
        if (player.position.x < transform.position.x)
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
        // A new RandomizeDrop starts on every physics step; only starts that find i at 0 change
        // it, and the rest finish at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Starts an attack cycle when in range, idle and no event is active. It fires one projectile
    /// now and a second after 0.5 s, and CanAttack keeps Attack true for 3 s, which also blocks
    /// chasing.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by its string name, so renaming SpawnProjectil breaks the
            // second shot unless this string is changed too.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }

    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// After a volley, CanMove is false for 0.5 s and then true again. Attack clears at 3 s, so the
    /// next volley starts no sooner than 3 s after the last.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Does anything only if i is 0 when it starts. It waits 1 s and sets 1, waits 1 s and sets 2,
    /// then waits 2 s and sets 0, so i sits at 2 for the last 2 s of each 4 s cycle.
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
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact. Gatling hits are gated by
    /// EnemyKnockBack, which stays true for 0.3 s after a hit; every other tag is gated by
    /// EnemyOnKnockBack, which is true for only 0.1 s.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hit particles spawn at the bullet's own transform; the other branches use
            // the fixed PointImpact point.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Each DownHP variant subtracts a fixed amount and passes the new fraction to the bar. With
    /// MaxHP 26, a Bullet hit gives 26 - 20 = 6 and a fraction of 6 / 26 ≈ 0.23. HP may go negative
    /// here; EnemyHPController clamps it to 0 on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 20;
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
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 31;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 38;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 43;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Death runs 0.1 s later through Invoke instead of now; above zero, only the damage sound
    /// plays. Because Invoke uses the name as a string, EnemyDefeat must keep that name.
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
    /// Moves the visible fill toward actualState, then clamps actualHP into the 0..MaxHP range.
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
    /// Destroy takes effect only at the end of the frame, so the spawns and score updates below
    /// still run and can read this object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if the counter i is 2 at this moment. DropRecovery is never assigned
        // in this class, so the recovery drop depends on the serialized value being exactly 1.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // The kill adds 15 experience and 12 points, and the decrement balances the increment made
        // in Start.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
        StageTimeScript.NoEnemiesOnField--;
    }
    /// <summary>
    /// Reads the level once, from Start. PLDamage = level * 2 + 0.5, so level 5 gives 10.5. MaxHP
    /// is overridden only at levels 5, 10, 15, 20 and 25; any other level, such as 6, keeps the
    /// serialized MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 26;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 29;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 38;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 43;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 51;
        }
    }
    /// <summary>
    /// Both flags go true at the hit. After 0.1 s EnemyOnKnockBack clears, which lets chasing and
    /// most bullet tags resume; after 0.3 s EnemyKnockBack clears and Gatling hits count again.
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
    /// The hit flash shows a pale yellow tint for 0.1 s, then white at reduced alpha for 0.1 s,
    /// then opaque white, which replaces any other tint on the sprite.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);
        Color WiteAlterT = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = WiteAlterT;
        yield return new WaitForSeconds(0.1f);
        Color NoW = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = NoW;
    }
    /// <summary>
    /// Draws editor-only wire circles for the vision, close and attack ranges; rangePersecution,
    /// which gates the chase, is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
