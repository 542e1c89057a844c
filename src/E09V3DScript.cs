/*
 * Drives one chasing and shooting enemy in a 2D Unity scene. Each physics step it works out which
 * side the player is on to pick a walk animation, moves toward the player when close enough, flips
 * to face them and fires when in attack range. Collisions with tagged colliders subtract fixed
 * damage, start short knockback and colour-flash coroutines, and let CheckHP schedule EnemyDefeat
 * at zero HP. The HP bar eases toward actualState, which RefreshHP sets after each damage step and
 * EnemyHPController reads every step. Shared state lives in PlayerScript (ToEvent gates movement
 * and attacks; level, experience and score) and in StageTimeScript's enemy counter, which Start
 * increments and EnemyDefeat decrements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class E09V3DScript : MonoBehaviour
{
    //INSPECTOR
    public float MaxHP = 7; //HP
    public float enemySpeed = 4.5f; //SPEED
    public float rangeVision = 7f; //VISION
    public float rangeClose = 2f; //SEEING CLOSE
    public float rangeShoot = 1f; //SHOOT 
    public float rangeAttack = 1.5f; //MELEE
    public float rangePersecution = 5f; //STEALTH
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate, in fill units per second, at which the HP bar moves toward its target. At a 0.02 s
    /// step that is up to 2 units, more than the whole 0 to 1 fill range, so the bar snaps in one
    /// step.
    /// </summary>
    private float speed = 100; //BARR SPEED

    //PRIVATE
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Cycled 0, 1, 2, 0 by RandomizeDrop; EnemyDefeat spawns the orb only when this is 2 at that
    /// moment.
    /// </summary>
    int i;
    /// <summary>
    /// The recovery drop spawns on defeat only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    //PUBLIC
    public float playerPos; //RANGE
    /// <summary>
    /// Static, so every instance writes the same flag and the enemy that updates last decides its
    /// value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared by all instances; Start and CheckHP both reset it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for the first 0.1 s after a hit. It blocks chasing, zeroes speed and blocks every hit
    /// tag except BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit and checked only by the BulletGatlingun branch, so that tag has a
    /// longer immunity window.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    //PARTICULAS
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    //PREFABS
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    
    //SOUND
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //PRIVATE public
    private Transform colPos;

    //CALC DPS && DAMAGE
    public float PLD;
    public float PLDamage;

    //HPBARTEXT
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    //SERIALIZE
    [SerializeField]
    private Vector2 enemyPosition;

    void Start()
    {
        StageTimeScript.NoEnemiesOnField++; //ENEMIGO EN EL CAMPO
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        //HP
        EnemyMaxHP();
        // EnemyMaxHP must run first so the level-based maximum is copied. At PlayerLevel 10 both
        // values become 56; at level 7 the Inspector value is kept.
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        //RESTART TO FALSE
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        //FIND PLAYER
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //REFRESH HP BARR
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = (actualHP) / MaxHP;
        // The ratio is 1 at spawn, so actualState matches the full bar and EnemyHPController
        // leaves it alone until the first hit.
        RefreshHP((actualHP) / MaxHP);
    }

    void FixedUpdate()
    {
        //DFP movement
        if (player.position.x < transform.position.x)
        {
            // Horizontal difference always wins. Vertical is chosen only when x is exactly equal,
            // so a player at (3, 10) seen from (2, 0) gives a rightward step.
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
            // Reached only when both coordinates match. enemyPosition then equals the current
            // position, so no animation branch below fires and the previous direction bools stay
            // set.
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        // Direction bools change only while ToEvent is 0; during an event the last direction stays
        // active.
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

        //RANGE PLAYER
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //KB
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }
        //RANGE PLAYER
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //CHASE PLAYER
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 destination = new Vector2(player.position.x, player.position.y);
            // The knockback block above has already set enemySpeed to 4.5 whenever this branch is
            // reached. At a 0.02 s step that is 0.09 units per step, and MoveTowards never
            // overshoots the player.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, destination, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 4.5f;
        }
        //ATTACK
        if (Attack)
        {
            enemySpeed = 0;
        }
        // After this the speed left for the next step is 0 while attacking and 4.5 otherwise; the
        // knockback block at the start of the next step overwrites it again.
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }
        //ANIM
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        //CANVAS
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        //CONDITION ON RANGE
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With the default ranges OnRange is true only when the distance is under 1.5 and
            // ToEvent is 0. At exactly 1.5, or inside range during an event, the last branch
            // applies because the distance is under rangeClose (2), and it sets false.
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
        //SCALE FACE LEFT-RIGHT
        if (player.position.x < transform.position.x)
        {
            // If x is exactly equal, neither branch runs and the scale and faceLeft stay as they
            // were. The canvas x scale takes the same sign as the body's.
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
        //ATTACKING
        Attacking();
        // A new coroutine starts every physics step. Each checks i once when it begins, so every
        // one that starts while i is 0 later sets i itself on its own timeline.
        StartCoroutine(RandomizeDrop());
        // Int Random.Range excludes the upper bound, so the index runs from 0 to Length minus 1,
        // or is 0 for an empty array.
        int rand = UnityEngine.Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // Attack stays true until CanAttack clears it, so only one volley starts per cycle.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            // One projectile fires now and SpawnProjectil fires a second 0.5 s later from wherever
            // ProjectilSpawn is at that time.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            // Attack clears 3 s after firing, which caps attacks at one start every 3 s.
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // The inner checks always pass because they follow the assignments. The net effect is i
        // becomes 1 after 1 s, 2 after 2 s and 0 again after 4 s, so an orb can drop only in the
        // window from 2 s to 4 s.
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
    //HIT
    void OnTriggerEnter2D(Collider2D col)
    {
        // This tag spawns particles at the hitting collider's transform; the other tags use
        // PointImpact. Damage is applied before CheckHP so death is judged on the reduced HP.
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
    }
    //DOWN-HP
    public void DownHP()
    {
        actualHP = actualHP - 23;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Amounts are G 20, S 18, b 28, c 33, d 39 and e 46, chosen in OnTriggerEnter2D by collider
    /// tag.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 33;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 39;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 46;
        RefreshHP(actualHP / MaxHP);
    }
    //CHECK HP
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The delay leaves 0.1 s before the object is removed; the damage sound plays only for
            // hits that don't kill.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            //sound emy damage
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    //REFRESH
    public void RefreshHP(float healthPercentage)
    {
        // Only stores the target fraction; the bar itself moves in EnemyHPController on the next
        // physics step.
        actualState = healthPercentage;
    }
    //HP BARR
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here rather than in the damage methods, so actualHP can be negative
        // between a hit and the next step, and RefreshHP gets the unclamped ratio.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
    //ENEMY DEAD
    public void EnemyDefeat()
    {
        // Unity defers Destroy until the end of the frame, so the lines below still run and can
        // read this object's transforms. A defeat awards 18 experience and 16 score.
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
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 16;
        StageTimeScript.NoEnemiesOnField--;
    }
    //ENEMY LEVELS
    void EnemyMaxHP()
    {
        // Only exact levels 5, 10, 15, 20 and 25 change MaxHP; any other level keeps the Inspector
        // value, 7 by default.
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
    //OUT OF KNOCKBACK
    IEnumerator OutOfKnockBack()
    {
        // Both flags rise together. The short one clears after 0.1 s and the long one after 0.3 s
        // in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// The sprite is tinted for 0.1 s, then shown in white at reduced alpha for 0.1 s, then set
    /// back to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        (spriteRenderer.color) = new Color(1, 1, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        (spriteRenderer.color) = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        (spriteRenderer.color) = new Color(1f, 1f, 1f, 1f);
    }
    //SPHERE VISION
    private void OnDrawGizmos()
    {
        // Editor-only wire circles for vision, close and attack ranges; the shoot and pursuit
        // ranges are not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
