/*
 * Runs one enemy that adds itself to a stage-wide enemy count, picks a four-way move animation and
 * chases the player each physics step, fires two projectiles half a second apart when close
 * enough, and loses health according to the tag of whatever hits it. A hit goes from
 * OnTriggerEnter2D to a DownHP variant, which lowers actualHP and stores the new fraction through
 * RefreshHP. EnemyHPController then moves the UI bar toward that fraction each step, and CheckHP
 * schedules EnemyDefeat once health reaches zero. Per-instance flags set and cleared by coroutines
 * gate chasing, attacking and further hits, while faceLeft and enemyDefeated are static and shared
 * by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

public class E08V3AScript : MonoBehaviour
{
    // ATRIBUTTES
    private Transform player;  // El player.
    public SpriteRenderer spriteRenderer; // Sprite del enemigo.
    public Animator animator;
    public Rigidbody2D rb2D; // Rigidbody del enemigo.
    public Collider2D colaider; // Colision del enemigo.
    public float actualHP; // HP actual.
    /// <summary>
    /// Kept only when the player level is not exactly 5, 10, 15, 20 or 25, because EnemyMaxHP sets
    /// no value for any other level.
    /// </summary>
    public float MaxHP = 7f; // HP maximo
    /// <summary>
    /// Cycles 0, 1, 2, 0 through RandomizeDrop, and EnemyDefeat drops an orb only if it is 2 at
    /// that moment.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// A recovery item is spawned on defeat only when this is exactly 1, and nothing in this class
    /// assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// FixedUpdate reassigns this to 0 or 4.5 on every step, so a value set in the Inspector does
    /// not last past the first step.
    /// </summary>
    public float enemySpeed = 4.5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f; // Rango aparticio del enemigo segun la posicion del player.
    public float rangeAttack = 1.5f; // Rango del ataque del enemigo.
    public float rangePersecution = 5f;
    /// <summary>
    /// Static, so all enemies of this class write the same flag and the last one updated in a step
    /// decides its value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit, blocking most damage tags and the chase.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit and checked only by the gatling tag, so that tag can land at most
    /// about three times a second.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab; // Gameobject que instancia los particulas al recibir daño.
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource; // Fuente del audio del enemigo.
    public AudioClip soundDamage; // Sonido de que hace el enemigo al recibir daño.
    private Transform colPos;
    private float inicialSpeed = 2;
    /// <summary>
    /// Maximum change of the bar's fill per second, so with a 0.02 s step the bar can move 2 units
    /// at once, more than its whole 0 to 1 range, and it reaches the target in one step.
    /// </summary>
    private float speed = 100;
    public float PLD; // PlayerLevel
    public float PLDamage; // PlayerDamage
    public Image EnemyHPBarr; // UI
    public Text EnemyMaxHPtext; // UI
    /// <summary>
    /// Target fill fraction for the HP bar; RefreshHP writes it and EnemyHPController moves the bar
    /// toward it.
    /// </summary>
    private float actualState; // HP % UI
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField]
    private Vector2 enemyPosition;
    

    private void Start()
    {
        // Only EnemyDefeat takes this count back, so an enemy removed by any other path stays
        // counted.
        StageTimeScript.NoEnemiesOnField += 1;

        Physics2D.IgnoreLayerCollision(9, 10, true); // Desactiva la collision entre el player y los enemigos, dejando atravesar sin inconviente.

        // Must run before actualHP is filled, since actualHP copies MaxHP on the next line.
        EnemyMaxHP();
        actualHP = MaxHP; // HP actual es igual a la del MaxHP.

        rb2D = GetComponent<Rigidbody2D>(); // Asigna el rigidbody que se uso en el enemigo.
        transform.position = new Vector2(transform.position.x, transform.position.y); // Movimiento estatico del enemigo.
        enemyDefeated = false; // Enemigo derrotado estatico.

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform; // Busca el player con el tag y lo asigna.

        // The next lines overwrite each other, and the bar starts at actualHP / MaxHP, which is 1
        // here, with its target also 1, so the bar starts full.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        // Horizontal offset is checked first, so the vertical branches run only when the x values
        // are exactly equal; e.g. player at (3, 5) and enemy at (0, 0) gives (1, 0) and the right
        // animation. If both axes are equal, the point is the enemy's own position.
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

        // With an event active, or when the point equals the enemy's position, no bool changes and
        // the last direction keeps playing.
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
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // MoveTowards advances at most enemySpeed times the step time, e.g. 4.5 × 0.02 = 0.09
        // units, and never past the player, so the enemy can end up exactly on the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 p = new Vector2(player.position.x, player.position.y);
            Vector2 pos = Vector2.MoveTowards(rb2D.position, p, enemySpeed * Time.deltaTime); // Persecucion al jugador.

            rb2D.MovePosition(pos);

        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        // These two checks run last, so the speed left after each step depends only on Attack, but
        // the knockback check at the top of the next step sets it again before the chase.
        if (Attack == true)
        {
            enemySpeed = 0f;
        }
        if (Attack == false)
        {
            enemySpeed = 4.5f;
        }


        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With rangeAttack 1.5 and rangeClose 2, the last branch is reached only when within 1.5
        // units during an event. A distance exactly equal to rangeAttack leaves the previous value
        // unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) // Rango para que pueda atacar/shot al player.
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




        // Flips the enemy with a negative x scale and gives the HP canvas an x scale of the same
        // sign; equal x positions leave both scales unchanged.
        if (player.position.x < transform.position.x) // Mirar a la posicion del lado del Player.
        {
            transform.localScale = new Vector3(1, 1, 1); // Enemigo mirando a la izquierda.
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1); // Enemigo mirando a la derecha.
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }


        // Runs after OnRange is updated, so an attack can start in the same step the player comes
        // in range.
        Attacking();
       // A new coroutine starts every step, but only those that find i at 0 do anything, so the
       // value of i at death depends on how long the enemy has lived.
       StartCoroutine(RandomizeDrop());
       
        Random.Range(0,RandomDrop.Length);
    }

    void Attacking()
    {
        // The first projectile spawns at once and the second 0.5 s later, from wherever
        // ProjectilSpawn is at that moment.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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
    /// Attack stays true for 3 s in total, which spaces attacks at least 3 s apart and, through the
    /// chase condition, stops the enemy chasing during that time.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    /// <summary>
    /// Holds i at 1 for one second and at 2 for two seconds before returning it to 0.
    /// </summary>
    IEnumerator RandomizeDrop()        // DropRecovery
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
    /// A collider has one tag, so at most one branch runs per contact. The gatling branch places
    /// particles at the bullet and checks the 0.3 s flag, while the others use PointImpact and the
    /// 0.1 s flag.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)       // Detector de colision del enemigo al tocar una bala.
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {

            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();// Descontara el HP segun el DownHP.
            CheckHP();// Revisara la condicion segun el CheckHP
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {

            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {

            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {

            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {

            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0) // Si el jugador agarra el enemigo.
            {
            
            }
        }
    }
    /// <summary>
    /// Fixed amounts per tag; e.g. at level 5 MaxHP is 52, so a Bullet hit leaves 29 (bar 0.56), a
    /// second leaves 6, and a third leaves -17, at which point CheckHP schedules defeat.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 23;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 33;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 39;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 46;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat is delayed 0.1 s, and the damage sound plays only while health is still above zero.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {

            Invoke("EnemyDefeat", 0.1f);
        } // Condicion para destruir el enemigo.
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        } // Si el enemigo recibe daño se va a ejecutar el sonido de daño.

    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Clamping happens here, one step after a hit, so actualHP can be negative between a fatal hit
    /// and the next step.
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
    /// Destroy removes the object only at the end of the frame, so the lines after it still run and
    /// can read this object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }


        // Experience and score are added to static fields on PlayerScript, and the stage count set
        // in Start is taken back here.
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 16F;
        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// Only those exact levels are matched; any other level keeps the current MaxHP.
    /// </summary>
    void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 52;
         }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 56;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 60;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 65;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 70;
        }

    }

    /// <summary>
    /// Both flags go up together, and the short one drops after 0.1 s, which lets most tags hit
    /// again while the gatling tag waits 0.3 s.
    /// </summary>
    IEnumerator OutOfKnockBack() // Tiempo de 'Lag' del knockba del enemigo.
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    /// <summary>
    /// Lowers the blue channel to about 0.67 for 0.1 s, then shows white at alpha 0.706 for 0.1 s,
    /// then returns to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 1f / 1.5f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);

        Color FirstColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = FirstColor;
        yield return new WaitForSeconds(0.1f);

        Color EndColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EndColor;
    }



    /// <summary>
    /// Draws only the vision, close and attack ranges; the chase range is not shown.
    /// </summary>
    void OnDrawGizmos()  // Este es el Gizmo que nos ayuda a calcular la vista y todo eso, ya lo he explicado antes en el metodo.
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
