/*
 * Runs one enemy on each physics step. It measures the distance to the player, chases with
 * Rigidbody2D.MovePosition unless it is knocked back, attacking or paused by PlayerScript.ToEvent,
 * turns to face the player by flipping its x scale, and fires a two-shot volley once OnRange is
 * set. A trigger hit chooses a damage amount by the collider's tag, stores the new HP ratio in
 * actualState, and starts short knockback and flash coroutines; the next steps ease the HP bar
 * toward that ratio. Max HP and base damage are fixed in Start from PlayerScript.PlayerLevel at
 * spawn time. At or below zero HP the object is destroyed after 0.1 s, may drop items, and grants
 * experience and score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles when within
/// rangeAttack, and takes per-tag damage. Its state flags belong to each instance, except the
/// static faceLeft and enemyDefeated.
/// </summary>
public class E011V3NScript : MonoBehaviour
{
   //El player
    private Transform player;

    // componentes
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// actualHP starts at MaxHP and drops through the DownHP variants. EnemyHPController clamps it
    /// to 0..MaxHP on the next physics step, after the bar's target has already been taken from the
    /// unclamped value.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// i is the drop phase that RandomizeDrop moves through 0, 1 and 2. EnemyDefeat spawns the orb
    /// only if i is 2 at that moment.
    /// </summary>
    private int i;

    // rangos personalizables 
    public float enemySpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5.0f;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Fill change per second for the HP bar. At a 0.02 s step MoveTowards may move the fill by 2,
    /// which is more than the whole 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Only a value of exactly 1 makes EnemyDefeat spawn the recovery prefab.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    //variables que guardan valores
    public float playerPos;


    // para comunicacion con otros scripts
    public static bool faceLeft;
    /// <summary>
    /// Per instance: set when this enemy enters range.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// Per instance. While true, movement toward the player and new volleys are blocked
    /// until CanAttack clears it 3 s after firing.
    /// </summary>
    public bool Attack;
    /// <summary>
    /// Static, so all instances of this class share it; Start and CheckHP reset it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit. While true it sets the chase speed to 0 and blocks every hit tag
    /// except BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after any hit, and it is the only guard on BulletGatlingun hits: a gatling
    /// hit is ignored while it is set.
    /// </summary>
    public bool EnemyKnockBack;
    /// <summary>
    /// False from a volley's first shot until CanAttack's first 0.5 s wait ends.
    /// </summary>
    public bool CanMove;

    //sectores del objeto para generacion de prefabs
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    // prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //sonido
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Sectores
    // sector de colision  

    Transform colPos;

    /// <summary>
    /// PLD holds PlayerScript.PlayerLevel as a float. PLDamage is the base damage per hit that
    /// EnemyMaxHP derives from it.
    /// </summary>
    public float PLD;
    public float PLDamage;

    // barra de HP
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The HP ratio the bar moves toward. RefreshHP writes it and EnemyHPController reads it.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /******************************************************/

    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP is set below, because actualHP copies MaxHP.
        EnemyMaxHP();

        // evitar conflicto entre BalaPlayer y lechuza
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // At level 5 both values are 127, so the ratio passed on is 1.
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Replaces any rb2D set in the inspector. FixedUpdate reads its position for distance and
        // chasing.
        rb2D = GetComponent<Rigidbody2D>();

        // Rebuilding the position from a Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static, so each spawn of this class resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // seleccionando al player
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // barrar vida 
        actualState = EnemyHPBarr.fillAmount;
        // By the end of Start both fillAmount and actualState equal actualHP / MaxHP, which is 1,
        // so the bar starts full and has nothing to animate.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Time.deltaTime here is the fixed step. Order matters: bar and canvas come first, then
    /// distance, speed from knockback, chase, range flags and facing, and last Attacking, which
    /// reads the OnRange set just above.
    /// </summary>
    private void FixedUpdate()
    {
        // llamado de animaciones
        animator.SetBool("Move", true);

        // Vida maxima del enemigo
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Numeros
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

        //control de persecucion y ataque
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below uses the speed chosen here in the same step. A knocked-back enemy gets 0
        // and is also excluded by the chase condition.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // Each step moves at most enemySpeed * deltaTime toward the player, for example 3 * 0.02 =
        // 0.06 units. MoveTowards never passes the target point.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 TargetPos = new Vector2(player.position.x, player.position.y);
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, TargetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NewPos);

        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // With ToEvent nonzero and a distance from rangeClose to rangeAttack, or with a distance
        // of exactly rangeAttack, no branch matches and OnRange keeps its previous value. For
        // example, at ToEvent 1 and distance 2.0 it stays as it was.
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

        // hacked face way
        if (player.position.x < transform.position.x)
        {
            // Player on the left gives x scale 1, on the right -1, and the canvas gets the
            // opposite sign. Equal x changes nothing. faceLeft is static, so it holds the facing
            // of whichever instance updated last.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }



        // Runs after OnRange is updated, so a volley can start in the same step the player comes
        // into range.
        Attacking();
        // A new RandomizeDrop coroutine starts on every physics step; see RandomizeDrop for how
        // they move i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// Starts a volley only if none is running, because Attack stays true for 3 s through
    /// CanAttack. The first shot spawns now and the second 0.5 s later.
    /// </summary>
    private void Attacking()
    { 
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds SpawnProjectil by name, so renaming that method means changing this
            // string too. Destroying the enemy cancels the pending call.
            this.Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Timeline from the first shot: at 0.5 s CanMove becomes true again, and at 3.0 s Attack
    /// clears so the next volley may start.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

    /// <summary>
    /// A run that starts while i is 0 sets i to 1 after 1 s, to 2 after 1 s more, and back to 0
    /// after 2 s more. A run that starts while i is 1 or 2 ends at once. Runs started during the
    /// same 0 phase overlap, and each writes i on its own schedule.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// A collider has one tag, so a hit runs at most one block: particles, damage, HP check,
    /// knockback and flash. Gatling hits are gated by EnemyKnockBack and spawn particles at the
    /// bullet. All other tags are gated by EnemyOnKnockBack and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied before CheckHP so the check sees the new HP.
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

        if (col.tag == "BulletB"  && EnemyOnKnockBack == false)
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
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    /// <summary>
    /// With level 5 PLDamage of 10.5: Bullet and BulletGatlingun deal 10.5, BulletB and BulletD
    /// 13.5, BulletC 12.5 and BulletE 16.5, while Grenade 12 and Splash 9 ignore the level. Each
    /// passes the unclamped ratio, possibly below 0, to RefreshHP.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 2f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6f;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At or below 0 HP, defeat is scheduled 0.1 s later by method name. The damage sound plays
    /// only while HP is still above 0.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            this.Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only records the target; the bar itself changes in EnemyHPController over the next physics
    /// steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves fill toward actualState by Time.deltaTime * speed on each step, then clamps HP to
    /// 0..MaxHP.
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
    /// Destroy is deferred to the end of the frame, so the spawns and rewards below still run and
    /// their transforms are still valid. The orb depends on i being 2 right now, and each defeat
    /// adds 20 experience and 36 score.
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
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    /// <summary>
    /// PLDamage = 2 * level + 0.5. Level 5 gives 10.5 and MaxHP = (10.5 + 0.5) * 7 + 50 = 127;
    /// levels 10, 15, 20 and 25 give 176, 205, 173 and 152. Any other level leaves MaxHP at its
    /// inspector value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1.0f - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 6f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
    }

    /// <summary>
    /// After a hit both flags are true for 0.1 s, then only EnemyKnockBack for 0.2 s more.
    /// Overlapping runs each clear the flags on their own schedule.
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
    /// Flashes with blue lowered for 0.1 s, then partial alpha for 0.1 s, then opaque white. Every
    /// run ends on white, so overlapping runs still leave the sprite white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);


        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    // cuadro de prueba
    void OnDrawGizmos()
    {
        // Draws the four ranges as green circles around the enemy in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
