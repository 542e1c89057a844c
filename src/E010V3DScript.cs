/*
 * Runs a 2D enemy that chases the player, fires projectiles when close, takes damage from tagged
 * trigger colliders and leaves rewards when destroyed. Each FixedUpdate picks a one-unit step
 * toward the player to choose a movement animation. It then moves the rigidbody toward the player
 * inside the pursuit range, eases the HP bar toward its target, faces the sprite and canvas, and
 * calls Attacking. Hits enter through OnTriggerEnter2D, which subtracts a fixed amount per tag,
 * passes the new health fraction to RefreshHP, and lets CheckHP either play the hurt sound or
 * schedule EnemyDefeat. The counter i, cycled by RandomizeDrop, decides at defeat whether an orb
 * spawns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class E010V3DScript : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// EnemyMaxHP replaces this default in Start only when PlayerScript.PlayerLevel is exactly 5,
    /// 10, 15, 20 or 25; at any other level the inspector value stays.
    /// </summary>
    public float MaxHP = 7;

    public float actualHP;

    /// <summary>
    /// RandomizeDrop cycles this through 0, 1, 2 and back to 0; EnemyDefeat spawns an orb only if
    /// it is 2 at that moment.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Holds the distance from the rigidbody to the player, recomputed every fixed step, not a
    /// position.
    /// </summary>
    public float playerPos;
    public float enemySpeed = 3;
    private float inicialSpeed = 2;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;
    /// <summary>
    /// Rate for the HP bar fill; at a 0.02 s fixed step it allows a change of 2 per call, more than
    /// the whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100;


    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them. One
    /// enemy being hit or attacking changes only its own flags.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;

    /// <summary>
    /// EnemyOnKnockBack stays true for 0.1 s after a hit and stops movement and most hit tags;
    /// EnemyKnockBack stays true for 0.3 s and gates only BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack; //KNOCK POWER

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

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction for EnemyHPBarr, set by RefreshHP and approached in EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Point one unit from the enemy toward the player, used only to choose which movement
    /// animation flag is on.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;



    // Start is called before the first frame update
    void Start()
    {
        // Physics2D.IgnoreLayerCollision is global, so this turns off collisions between layers 9
        // and 10 for every object, not only this one.
        Physics2D.IgnoreLayerCollision(9, 10);

        // Must run before actualHP is set so the enemy starts at its level-scaled full health.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Needs an object tagged Player in the scene; if none exists, reading transform on the
        // null result throws and Start stops here.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP here, so the bar and the RefreshHP target both start at 1 and the
        // bar begins full with no easing.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // The x difference is checked first, so a vertical step is chosen only when the x
        // positions are exactly equal; a player at (3, 5) with the enemy at (0, 0) gives (1, 0)
        // and the MoveRight animation.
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

        //HORIZONTAL MOVE ANIMATION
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

        //VERTICAL MOVE ANIMATION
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

        // Zeroing the speed during knockback keeps the move below from shifting the body even
        // apart from its own knockback check.
        if (EnemyOnKnockBack) { enemySpeed = 0; }
        else if (!EnemyOnKnockBack) { enemySpeed = 3; }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Moves only within rangePersecution; Time.deltaTime inside FixedUpdate is the fixed step,
        // so at speed 3 and 0.02 s the body moves 0.06 units per step, and MoveTowards never
        // passes the player's position.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) //MOVE
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose) { enemySpeed = 0; }
        else { enemySpeed = 3; }

        if (Attack) { enemySpeed = 0; }
        else if (!Attack) { enemySpeed = 3; }

       
            animator.SetBool("Move", true);
       

        EnemyMaxHPtext.text = MaxHP.ToString();
        // Besides easing the bar, this clamps actualHP into 0 to MaxHP, one step after any damage.
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // At distance 1.2 with ToEvent 0 the first branch sets OnRange true; at 1.6 the second
        // sets it false; at 1.2 with ToEvent not 0 the third branch applies because 1.2 is under
        // rangeClose 2, and OnRange turns false.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) { OnRange = true; }
        else if (playerPos > rangeAttack) { OnRange = false; }
        else if (playerPos < rangeClose) { OnRange = false; }


        // Facing flips the x scale of both the body and the canvas; when the x positions are
        // exactly equal, neither is changed and faceLeft keeps its last value.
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

        // A new coroutine starts every fixed step; those started while i is not 0 end at once, and
        // those started while i is 0 each run the full timed cycle.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// The Attack latch blocks re-entry until CanAttack clears it 3 s later, so each attack fires
    /// one projectile at once and a second 0.5 s later.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil would stop
            // the second shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Restores CanMove after 0.5 s and clears Attack after 3 s in total, which also lets movement
    /// resume because the chase requires Attack to be false.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Each inner test is true right after the assignment above it, so a run that starts at i = 0
    /// sets i to 1 at 1 s, 2 at 2 s and 0 at 4 s, leaving i at 2 for the last 2 s of the cycle.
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
    /// Each tag is tested in its own if, so the tag picks the damage method; BulletGatlingun spawns
    /// particles at the hitting collider and is gated by the 0.3 s EnemyKnockBack flag, while every
    /// other tag uses PointImpact and the 0.1 s EnemyOnKnockBack flag.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack) //LOS TIPOS DE BALAS PRINCIPALES
        {

            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //PARTICULAS DE IMPACTO
            DownHP(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack) //LOS TIPOS DE BALAS PRINCIPALES
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHP(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPb(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPc(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPd(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPe(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Grenade" && !EnemyOnKnockBack) //DAÑO DE LAS GRANADAS
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPG(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && !EnemyOnKnockBack) //DAÑO DEL ULTIMATE CLASICO
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //PARTICULAS DE IMPACTO
            DownHPS(); //BAJAR HP ENEMIGO
            CheckHP(); //COMPROBAR HP ENEMIGO
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
    }
        //PARTE DE COMPROBACION DE HP Y DAÑOS

        public void DownHP() //BAJAR HP ENEMIGOS
        {
            // Damage per method: 26 here, 28 grenade, 25 splash, 34 b, 45 c, 52 d, 57 e; at MaxHP
            // 60 one 26 hit leaves 34, a fill target of about 0.567, and with the default MaxHP 7
            // any single hit takes health below 0.
            actualHP -= 26;

            RefreshHP(actualHP / MaxHP);
        }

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

        public void DownHPb() //BAJAR HP ENEMIGOS
        {
            actualHP -= 34;

            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPc() //BAJAR HP ENEMIGOS
        {
            actualHP -= 45;

            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPd() //BAJAR HP ENEMIGOS
        {
            actualHP -= 52;

            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPe() //BAJAR HP ENEMIGOS
        {
            actualHP -= 57;

            RefreshHP(actualHP / MaxHP);
        }


        public void CheckHP()
        {
            // CheckHP reads actualHP before EnemyHPController clamps it, so a negative value still
            // counts as defeat.
            enemyDefeated = false;
            if (actualHP <= 0) //COMPROBAR HP
            {

                // Defeat runs 0.1 s later through Invoke by name, after the hit particles and
                // flash have started.
                Invoke("EnemyDefeat", 0.1f);
            }
            else
            {
                audioSource.clip = soundDamage;
                audioSource.Play();
            }
        }

        public void RefreshHP(float healthPercentage) //ACTUALIZAR HP
        {
            actualState = healthPercentage;
        }

        private void EnemyHPController()
        {
            // MoveTowards limits each change to speed times Time.deltaTime, and the test skips the
            // call once the bar matches its target.
            if (EnemyHPBarr.fillAmount != actualState) //CONTROLADOR DE HP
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

        public void EnemyDefeat() //MUERTE ENEMIGO
        {
            // Destroy takes effect at the end of the frame, so the particle, drop and reward lines
            // below still run.
            Destroy(gameObject); //DESTRUIR AL ENEMIGO
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); //EFECTO DE PARTICULAS
            if (i == 2)
            {
                Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); //INSTANCIO EL PREFAB DE LOS ORBES CON SU POSICION INICIAL
            }
            if (DropRecovery == 1)
            {
                Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); //INSTANCIO EL PREFAB DEL DROP DE RECUPERACION DEL PLAYER CON SU POSICION INICIAL
            }

            // Each defeat adds 25 to the static PlayerScript.PlayerExp and 12 to
            // PlayerScript.Score.
            PlayerScript.PlayerExp += 25;
            PlayerScript.Score += 12;
        }

        private void EnemyMaxHP() //HP MAXIMO EN FUNCION DEL NIVEL DEL PLAYER
        {

            // Levels are matched exactly, not by ranges, so level 6 leaves MaxHP as it was.
            if (PlayerScript.PlayerLevel == 5)
            {
                MaxHP = 60f;
            }
            if (PlayerScript.PlayerLevel == 10)
            {
                MaxHP = 63f;
            }
            if (PlayerScript.PlayerLevel == 15)
            {
                MaxHP = 69f;
            }
            if (PlayerScript.PlayerLevel == 20)
            {
                MaxHP = 74f;
            }
            if (PlayerScript.PlayerLevel == 25)
            {
                MaxHP = 79f;
            }

        }

        IEnumerator OutOfKnockBack()
        {
            // Timeline per hit: both flags turn on, EnemyOnKnockBack clears at 0.1 s and
            // EnemyKnockBack at 0.3 s; overlapping hits each run their own timeline, and the
            // earliest clear wins.
            EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(.1f);
            EnemyOnKnockBack = false;

            yield return new WaitForSeconds(.2f);
            EnemyKnockBack = false;
        }

        IEnumerator ChangeColorEnemy()
        {
            // The flash shows a tint for 0.1 s, then partial transparency for 0.1 s, then opaque
            // white; with overlapping hits, the last sequence to finish sets the final color.
            Color yellow = new Color(1, 1, 0.6666667f, 1);
            spriteRenderer.color = yellow;

            yield return new WaitForSeconds(0.1f);

            Color noTransparent = new Color(1, 1, 1, 0.7058824f);
            spriteRenderer.color = noTransparent;

            yield return new WaitForSeconds(0.1f);

            Color normalColor = new Color(1, 1, 1, 1);
            spriteRenderer.color = normalColor;
        

    }

        private void OnDrawGizmos()
        {
            // The editor draws the four ranges as green circles around the enemy so they can be
            // tuned in the scene view.
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, rangeVision);
            Gizmos.DrawWireSphere(transform.position, rangeClose);
            Gizmos.DrawWireSphere(transform.position, rangeAttack);
            Gizmos.DrawWireSphere(transform.position, rangePersecution);
        }
    }
