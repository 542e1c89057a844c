/*
 * Drives one enemy that chases and shoots at the object tagged Player, takes damage from tagged
 * projectiles, and dies with drops and rewards. Start derives MaxHP and a per-hit damage base from
 * the static PlayerScript.PlayerLevel. After that, every physics step FixedUpdate picks a facing
 * and an animation, moves toward the player when in range, updates the health bar and starts an
 * attack when close enough. Trigger contacts go through the DownHP variants, CheckHP and two
 * timing coroutines, and CheckHP schedules EnemyDefeat once HP reaches zero. Most behaviour waits
 * on PlayerScript.ToEvent being 0, and kills write back into PlayerScript's static counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E08V3HScript : MonoBehaviour
{
    /// <summary>
    /// Found in Start by the Player tag and read every physics step; if no object has that tag,
    /// reading .transform in Start throws.
    /// </summary>
    private Transform player;

    /// <summary>
    /// Default HP; Start replaces it only when PlayerLevel is exactly 5, 10, 15, 20 or 25, so at
    /// level 3, for example, this value stays.
    /// </summary>
    public float MaxHP = 7f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Can go below zero during a hit; EnemyHPController sets it back to 0 on the next physics
    /// step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Units per second passed to MoveTowards; with the default 0.02 s fixed step, 4.5 moves the
    /// body 0.09 units per step.
    /// </summary>
    public float enemySpeed = 4.5f;
    /// <summary>
    /// Phase of the cycle run by RandomizeDrop (0, 1, 2); EnemyDefeat spawns the orb only when it
    /// is 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so all instances share one value; the attack and
    /// knockback flags are per instance, so one enemy's attack or knockback changes only its own.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Set in FixedUpdate when the player is inside rangeAttack; Attacking reads it to start a
    /// volley.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// Stays true for the 3 s an attack lasts (see CanAttack); while it is set the enemy doesn't
    /// chase and Attacking won't start another volley.
    /// </summary>
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; it blocks chasing and damage from every tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only the BulletGatlingun branch checks it.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    /// <summary>
    /// Chase radius: FixedUpdate moves toward the player only within this distance.
    /// </summary>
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

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;
    /// <summary>
    /// PLD is the player level as a float, and PLDamage = 2·level + 0.5 is the base for bullet
    /// damage; level 3 gives 6.5.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Largest change of fillAmount per second; at 0.02 s per step that is 2 per step, more than
    /// the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill fraction (actualHP / MaxHP), set by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Serialized so it shows in the Inspector; it holds a point one unit from the enemy toward the
    /// player and is used only to choose the move animation.
    /// </summary>
    [SerializeField]
    private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // The Physics2D layer collision matrix is global, so this turns off contacts between
        // layers 9 and 10 for every object in the scene, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, because it may replace MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the 3D position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so each enemy's Start resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        // These lines leave the bar full, and RefreshHP sets the target to actualHP / MaxHP, which
        // is 1 here, so the bar has nothing to animate until the first hit.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        //Variables de dirección.
        if (player.position.x < transform.position.x)
        {
            // The horizontal difference wins: a vertical step is chosen only when the x
            // coordinates are exactly equal, and equal x and y leave the point on the enemy.
            enemyPosition = new Vector2(
                transform.position.x - 1f,
                transform.position.y
            );
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(
                transform.position.x + 1f,
                transform.position.y
            );
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(
                transform.position.x,
                transform.position.y - 1f
            );
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(
                transform.position.x,
                transform.position.y + 1f
            );
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(
                transform.position.x,
                transform.position.y
            );
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(
                transform.position.x,
                transform.position.y
            );
        }
        //Funciones para cambiar las animaciones dependiendo al sentido que va el personaje.  
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            // Since enemyPosition differs in x whenever the x values differ, left or right is
            // shown in most cases; while PlayerScript.ToEvent isn't 0 no branch runs, and the last
            // flags stay set.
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
            enemySpeed = 4.5f;
        }

        //Comportamient del enemigo.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Time.deltaTime inside FixedUpdate is the fixed step, so each step the body moves
        // enemySpeed × step units straight toward the player, 0.09 at 4.5 and 0.02 s, and
        // MoveTowards never overshoots the target.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newEnemyPos = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newEnemyPos);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else { enemySpeed = 4.5f; }
        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        //Animación de movimiento
        animator.SetBool("Move", true);
        //Refresca el HP máximo del enemigo.
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Runs every step, so the bar keeps closing in on actualState and actualHP stays clamped.
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos in world space.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the default ranges (rangeClose 2 above rangeAttack 1.5) every case is covered:
        // OnRange is true only when the player is closer than 1.5 with no event, and false
        // otherwise. If rangeClose were set at or below rangeAttack, a distance between the two
        // during an event would leave the previous value.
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

        if (player.position.x < transform.position.x)
        {
            // Scale 1 faces left and -1 mirrors the enemy to face right; when the x values are
            // equal the facing doesn't change. The canvas x scale takes the same sign.
            transform.localScale = new Vector3(1, 1, 1);
            // faceLeft is static, so whichever enemy runs last in a step sets it for every reader.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }


        // Runs after OnRange is updated in this step.
        Attacking();
        // A new RandomizeDrop coroutine starts every physics step. Each one checks i only once, at
        // its start, so every coroutine started while i is 0 runs its whole sequence.
        StartCoroutine(RandomizeDrop());


        //Fragmento para seleccionar un objeto aleatorio de un array
        int randomIndex = Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // An attack fires one projectile now and a second 0.5 s later through Invoke, whose string
        // must match the SpawnProjectil method name. CanAttack then keeps Attack set for 3 s in
        // total, which gives two shots per 3 s.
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

    /// <summary>
    /// CanMove comes back after 0.5 s, and Attack clears 2.5 s after that.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        // The steps run one after another: i becomes 1 after 1 s, 2 after 2 s and 0 again after 4
        // s.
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

    //Detección de colisión con balas y elaboración de daño.
    private void OnTriggerEnter2D(Collider2D col)
    {
            // A collider carries one tag, so at most one branch runs per contact. BulletGatlingun
            // waits on the 0.3 s EnemyKnockBack window and places particles at the bullet; the
            // other tags wait on the 0.1 s EnemyOnKnockBack window and use PointImpact.
            if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                // HP drops before CheckHP reads it. OutOfKnockBack sets its flags before
                // StartCoroutine returns, so another bullet in the same window is ignored.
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

            // Grenade and Splash deal fixed damage (20 and 18) that doesn't scale with player
            // level.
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

    //Hace decir al HP
    public void DownHP()
    {
        // Base hit is PLDamage: at level 5 that is 10.5 against MaxHP 53, so five hits leave 0.5
        // HP and the sixth kills.
        actualHP -= PLDamage;
        // The fraction passed to RefreshHP can be negative here, because clamping only happens
        // later in EnemyHPController.
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 20 - 2;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// BulletB and BulletC add 5 to the base, BulletD adds 6 and BulletE adds 7; at level 5 that is
    /// 15.5, 16.5 and 17.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    //Verifica si el personaje está muerto.
    public void CheckHP()
    {
        enemyDefeated = false;

        // At zero or below, EnemyDefeat runs 0.1 s later through Invoke by name, and the killing
        // hit plays no damage sound.
        if (actualHP <= 0)
        {
            //El personaje se elimina y aparecen partículas y elementos al morir.
            Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //Refresca el HP para decir.
    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target; EnemyHPController moves the bar toward it on later physics
        // steps.
        actualState = healthPercentage;
    }

    //Controla el refresco del HP dando valores que no exceda ni descenda.
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps actualHP in 0..MaxHP: 0.5 HP hit for 10.5 becomes -10 and is set to 0 on the next
        // step, after CheckHP has already seen the negative value.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    //Destruye el enemigo y establece el método de destrucción(crea partículas y objetos).
    public void EnemyDefeat()
    {
        // Destroy takes effect only at the end of the frame, so the rest of this method still runs
        // and can read this object's spawn points.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if the drop cycle is at phase 2 at this moment.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each kill adds 18 experience and 16 score to PlayerScript's static counters.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 16;
    }

    //Escalado de HP dependiendo del nivel del personaje.
    private void EnemyMaxHP()
    {
        // PLDamage = 2·level + 0.5. At levels 5, 10, 15, 20 and 25, MaxHP = 3·(PLDamage + 0.5) +
        // 20 = 6·level + 23, so level 10 gives PLDamage 20.5 and MaxHP 83.
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 20;
        }

    }

    //Corrutinas de control de Knock Back y Daño por Shock.
    IEnumerator OutOfKnockBack()
    {
        // Tags other than BulletGatlingun can hit again after 0.1 s and start a new coroutine; the
        // older one still clears EnemyKnockBack at its own 0.3 s mark, before the newer one would.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite with blue cut to about two thirds for 0.1 s, then shows it at about 70%
        // opacity for 0.1 s, then plain white. Overlapping flashes from rapid hits all end on
        // white.
        Color orange = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = orange;
        yield return new WaitForSeconds(0.1f);
        Color transparent = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = transparent;
        yield return new WaitForSeconds(0.1f);
        Color Color = new Color(1, 1, 1, 1);
        spriteRenderer.color = Color;

    }
    void OnDrawGizmos()
    {
        // Scene view only: wire circles for the vision, close and attack radii around the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
