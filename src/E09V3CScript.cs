/*
 * Runs a top-down enemy that chases the player and shoots at them, takes damage from tagged
 * projectiles, and dies with drops and rewards. Start adds one to
 * StageTimeScript.NoEnemiesOnField, sets MaxHP from the player's level and finds the player;
 * EnemyDefeat later takes that one back off. Each FixedUpdate picks the walk animation, moves
 * toward the player, updates the HP bar and may start an attack. OnTriggerEnter2D routes each
 * projectile tag to a fixed damage amount, then to CheckHP, a knockback window and a colour flash.
 * Chasing, walk animations and attacks all wait while PlayerScript.ToEvent is nonzero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class E09V3CScript : MonoBehaviour
{
    Transform player;

    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7f, actualHP;
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    
    public float playerPos;
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each instance, so a hit or attack on one enemy changes only its own
    /// state. enemyDefeated stays static and is shared by all of them.
    /// </summary>
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public static bool enemyDefeated;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float enemySpeed = 4.5f;
    float inicialSpeed = 2f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;


    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float speed = 100f;

    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]Vector2 enemyPosition;

    void Start()
    {
        StageTimeScript.NoEnemiesOnField++;
        // This changes a global physics setting, so it affects every object on these two layers,
        // not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // This runs before actualHP is set so that the enemy starts at the level-scaled maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Start needs an object tagged Player in the scene, because its transform is read at once.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        /*<---------Barra de salud--------->*/
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Combined with RefreshHP below, this starts the bar full, at a ratio of 1, and sets the
        // target EnemyHPController moves it toward.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP((actualHP / MaxHP));
    }

    void FixedUpdate()
    {
        /*<---------Animator Topdown--------->*/
        if (player.position.x < transform.position.x)
        {
            // Horizontal distance wins over vertical: the point one unit toward the player is
            // taken on x whenever the x values differ, so the enemy only faces up or down when it
            // is exactly level with the player on x.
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

        // The four bools are set so that exactly one is true. While PlayerScript.ToEvent is
        // nonzero none of these branches runs, and the animator keeps its last direction.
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

        /*<---------Movimiento del enemigo--------->*/
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The speed set here is the one the MoveTowards call below uses in this step.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The chase radius is rangePersecution (5 by default), not rangeVision. The chase is
        // skipped during knockback, during an attack and during events.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // In FixedUpdate, Time.deltaTime is the fixed timestep. At Unity's default of 0.02 s
            // and a speed of 4.5, the enemy closes 0.09 units per step, and MoveTowards never
            // overshoots the player.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        /*<---------Move enemy for shoot--------->*/
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        /*<---------Para no moverse en ataque--------->*/
        if (Attack)
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        // This is called every step so the bar keeps easing toward the value stored by RefreshHP.
        EnemyHPController();

        // The canvas is placed one unit above CanvasPos on every step, so it follows the enemy.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        /*<---------Range Attack--------->*/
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

        /*<---------Face Left && Face Right--------->*/
        if (player.position.x < transform.position.x)
        {
            // Scale x is 1 when the player is on the left and -1 when on the right. The canvas x
            // scale flips sign along with it. If the x values are equal, the last facing is kept.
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
        // The coroutine only advances the counter i when i is 0 as it starts. While i is 1 or 2,
        // new starts finish at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // The Attack flag acts as a cooldown: once set, it blocks new attacks, and it is cleared
        // by CanAttack 3 s later.
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Each attack fires two projectiles: one now and one 0.5 s later. Invoke looks the
            // method up by this string, so renaming SpawnProjectil breaks the second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        // CanMove comes back after 0.5 s, but Attack stays true for 3 s in total. During that time
        // the chase in FixedUpdate stays off.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // The counter i goes 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s.
        // EnemyDefeat drops an orb only if i is 2 at that moment, so the orb depends on where in
        // this cycle the defeat lands.
        if (i == 0)
        {
            //PRIMERO
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
            {
                //SEGUNDO
                yield return new WaitForSeconds(1f);
                i = 2;
                if (i == 2)
                {
                    //TERCERO
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        //COLLIDER SHOOT
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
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

        //COLLIDER HIT
        if (col.tag == "Player")
        {
            _ = PlayerScript.OnHG;
        }
    }

    /*<---------Sistema de vida y Dano--------->*/

    public void DownHP()
    {
        // Each DownHP variant subtracts a fixed amount and stores the new ratio. For example, at
        // level 10 (MaxHP 56), a Bullet hit leaves 33, for a ratio of about 0.59. Three such hits
        // give -13, which triggers defeat.
        actualHP = actualHP - 23;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPS()
    {
        actualHP = actualHP - 18;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPb()
    {
        actualHP = actualHP - 28;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPc()
    {
        actualHP = actualHP - 33;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPd()
    {
        actualHP = actualHP - 39;
        RefreshHP((actualHP / MaxHP));
    }

    public void DownHPe()
    {
        actualHP = actualHP - 46;
        RefreshHP((actualHP / MaxHP));
    }

    public void CheckHP()
    {
        // A zero or negative HP schedules EnemyDefeat after 0.1 s, and no damage sound plays on
        // that hit. Any positive HP plays the damage clip.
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

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // HP is clamped into the range 0 to MaxHP only here, after the damage ratio has already
        // been sent to RefreshHP.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy only takes effect at the end of the frame, so the spawning and reward lines
        // below still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat gives the player 18 experience and 16 score. It also takes this enemy back
        // off the stage counter that Start added it to.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 16;
        StageTimeScript.NoEnemiesOnField--;
    }

    void EnemyMaxHP()
    {
        // Only these exact levels change MaxHP. At any other level, such as 7, the value set in
        // the Inspector stays (7 by default).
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

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack stops the chase and most hit checks for 0.1 s. EnemyKnockBack stays on
        // for 0.3 s in total and only gates gatling hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite flashes a yellow tint for 0.1 s by lowering blue to about 0.67. It then shows
        // at about 0.71 alpha for another 0.1 s before returning to plain white.
        spriteRenderer.color = new Color(1f, 1f, 170f / 255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f / 255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Only these three radii are drawn. The chase radius, rangePersecution, is not shown in
        // the editor.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
