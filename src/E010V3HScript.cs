/*
 * Drives one ranged enemy in a 2D Unity scene. On each physics step, FixedUpdate picks a facing
 * from the player's position, chases when the player is within rangePersecution, updates the
 * floating HP bar and fires a two-shot burst when the player is in rangeAttack. Trigger hits from
 * tagged projectiles lower HP by weapon type and start short knockback and flash coroutines. Once
 * HP reaches zero, EnemyDefeat is scheduled to remove the enemy, spawn drops and pay the player.
 * Start must run first, since it sizes MaxHP and damage from the static PlayerScript level and
 * caches the player's Transform. Chasing, attacking and the move-direction animator flags only run
 * while PlayerScript.ToEvent is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class E010V3HScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// The inspector value is kept unless PlayerLevel is 5, 10, 15, 20 or 25, in which case
    /// EnemyMaxHP replaces it in Start.
    /// </summary>
    public float MaxHP = 7;
    public float enemySpeed = 3f;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;

    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    /// <summary>
    /// Rate for moving the HP bar fill. At 100 per second and a 0.02 s physics step, the fill may
    /// move 2 per step, more than the whole 0 to 1 range, so the bar reaches its target in one
    /// step.
    /// </summary>
    private float speed = 100;
    /// <summary>
    /// Phase counter for RandomizeDrop. It walks 0, 1, 2 and back to 0 over about four seconds, and
    /// EnemyDefeat drops an orb only when it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Distance from the player to this rigidbody, recomputed each physics step and compared
    /// against the range fields.
    /// </summary>
    public float playerPos;  //enemigo y jugador


    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy reads and writes the
    /// same values. A hit or an attack on one enemy changes only that enemy's own flags.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public bool CanMove;


    [Header("Particles")]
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

    [Header("Sounds")]
    public AudioSource audioSource;

    public AudioClip soundDamage;

    private Transform colPos;

    /// <summary>
    /// PLD copies the player's level. PLDamage is the base hit value, 2 × level + 0.5, so 10.5 at
    /// level 5.
    /// </summary>
    public float PLD;
    public float PLDamage;

    [Header("UI Elements")]
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Target fill for the HP bar. RefreshHP sets it and EnemyHPController moves the Image toward
    /// it.
    /// </summary>
    private float actualState;

    void Start()
    {
        // Turns off physics contacts between layers 9 and 10 for the whole scene, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10);

        // Must run before actualHP is set, so that a level-based MaxHP becomes the starting HP.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y); //posición inicial

        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;

        // Caches the player. FixedUpdate reads it every step, so a Player-tagged object must exist
        // when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Barra de vida del enemigo
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;

        // actualHP equals MaxHP at this point, so the bar starts full and the target is 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    [SerializeField] private Vector2 enemyPosition;

    void FixedUpdate()
    {

        // Chooses a point one unit toward the player on one axis. The horizontal test comes first,
        // so any x difference wins over y. For example, player at (3, 5) and enemy at (0, 0) gives
        // (1, 0). When both coordinates match, the point is the enemy's own position.
        if (player.position.x < transform.position.x) //player en izquierda
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x) //player en derecha
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y) //player abajo
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y) //player arriba
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }

        else if (player.position.x == transform.position.x) //player en mismo posiscion X
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y) //player en misma posicion Y
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Sets exactly one of four direction flags from that point. When the point equals the
        // enemy position or an event is running, the flags keep their last values.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0) //mira a la izquierda
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0) //mira a la derecha
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0) //mira hacia abajo
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0) //mira hacia arriba
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position); //distancia del jugador al enemigo

        if (EnemyOnKnockBack) //retroceso del enemigo
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Chases only inside rangePersecution, outside knockback, not mid-attack and with no
        // event. The knockback branch above has just set enemySpeed to 3 in this case, so each
        // step moves 3 × deltaTime units, which is 0.06 at a 0.02 s step.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) //persigue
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
            enemySpeed = 3;
        }
        // After these writes, the speed left for the next step is 0 during an attack burst and 3
        // otherwise. The knockback check at the top of the next step sets it again before chasing.
        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 3;
        }

        animator.SetBool("Move", true);

        // Refreshed every step, so the text shows MaxHP.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1); //posición

        // OnRange is true only strictly inside rangeAttack with no event. Exactly at rangeAttack,
        // or inside it during an event, the last branch clears it when the player is also inside
        // rangeClose. With the defaults of 1.5 and 2 that always happens; otherwise OnRange keeps
        // its old value.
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

        // Mirrors the sprite by flipping its x scale, and mirrors the HP canvas scale with it.
        // With equal x, nothing changes. Every enemy instance writes faceLeft each step, so the
        // last one to run sets it.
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

        // Runs after OnRange is updated, so a shot uses this step's range check.
        Attacking();

        // A new RandomizeDrop starts every physics step. Those that start while i is 0 advance the
        // cycle, and the rest end at once.
        StartCoroutine(RandomizeDrop());
        int RandomIndex = Random.Range(0, RandomDrop.Length);

    }
    //Ataque a distancia
    private void Attacking()
    {
        // Setting Attack first stops a burst from restarting until CanAttack clears it. The first
        // projectile spawns now and the second 0.5 s later through Invoke, each at
        // ProjectilSpawn's pose when it spawns. Attack also blocks chasing, so the enemy holds
        // still for the burst's full 3 s.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            //Disparo
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack()); //cada cuanto tiempo se disparará
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Restores CanMove after 0.5 s and clears Attack after 3 s in total, which sets the shortest
    /// time between bursts.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Only a call that finds i at 0 does any work. It waits 1 s and sets 1, waits 1 s and sets 2,
    /// then waits 2 s and resets to 0, so i is 2 for about half of each cycle.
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
    /// Each weapon tag applies its own damage, then checks for death and starts the knockback
    /// timers and the colour flash. The Gatlingun branch is gated by EnemyKnockBack, which lasts
    /// 0.3 s, and puts particles where the bullet is. Every other branch uses the 0.1 s
    /// EnemyOnKnockBack and puts particles at PointImpact. Hits during those windows do nothing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) //daño al EnemyHP con colisión
    {
        if (col.tag == "BulletGatlingun") //Gatlingun
        {
            if (!EnemyKnockBack)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Bullet") //Pistola
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB") //Rifle
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC") //Metralleta
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD") //Escopeta
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE") //Sniper
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Grenade") //Granada
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash") //daño en área
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0) { }
        }
    }

    /// <summary>
    /// Damage at level 5, with PLDamage 10.5: Bullet and BulletGatlingun 10.5, BulletB and BulletC
    /// 19.5, BulletD 17.5, BulletE 15.5. Each handler stores the new HP fraction as the bar target,
    /// so with MaxHP 32 a 10.5 hit from full gives 21.5 / 32 ≈ 0.67.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Fixed damage that ignores the player's level, as does DownHPS below.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 28;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 25;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 9;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7;

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5;

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later through Invoke. Any other hit plays the
    /// damage clip, restarting it if it was still playing.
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
    /// Only records the target; the visible fill changes later in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    { //barra de vida
        actualState = healthPercentage;
    }

    /// <summary>
    /// Called each physics step. The target can be negative after an overkill hit, but
    /// Image.fillAmount is clamped to 0..1, so the bar stops at empty. HP is clamped to 0..MaxHP
    /// after the target was taken, so this clamp does not move the bar.
    /// </summary>
    void EnemyHPController()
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
    /// Destroy only takes effect at the end of the frame, so the spawns below can still read this
    /// object's transforms. The orb depends on the RandomizeDrop phase at this moment. Experience
    /// and score go to static counters on PlayerScript.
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
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 25;
        PlayerScript.Score += 12;

    }

    /// <summary>
    /// Only levels 5, 10, 15, 20 and 25 change MaxHP, and all five branches use the same formula.
    /// At level 10, PLDamage = 10 × 2 + 1 − 0.5 = 20.5 and MaxHP = (20.5 + 0.5) × 2 + 10 = 52. At
    /// level 7, PLDamage is 14.5 but MaxHP keeps its inspector value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and stops chasing and most hits. EnemyKnockBack lasts 0.3 s and
    /// only gates the Gatlingun branch. A new hit starts another copy, but the earlier copy still
    /// clears both flags on its own schedule.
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
    /// Tints the sprite, then sets it to partly transparent white, then opaque white, 0.1 s apart.
    /// The final colour is fixed, so any other base colour on spriteRenderer is lost after a hit.
    /// </summary>
    IEnumerator ChangeColorEnemy() //cambio de color con la colisión
    {
        Color colorinicial = new Color(1, 1, 0.6666667f, 1f);
        spriteRenderer.color = colorinicial;

        yield return new WaitForSeconds(0.1f);
        Color colocircular = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = colocircular;

        yield return new WaitForSeconds(0.1f);
        Color colorfinal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorfinal;
    }

    /// <summary>
    /// Editor-only circles for four of the ranges, all centred on the enemy; rangeShoot is not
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
