/*
 * Drives one chasing enemy that shoots projectiles. Each FixedUpdate measures the distance to the
 * object tagged Player, steps toward it inside rangePersecution, fires a projectile inside
 * rangeAttack at most once every 2 s, and mirrors the sprite to face the player. Trigger hits from
 * tagged projectiles subtract a fixed amount per tag, open a short knockback window and a colour
 * flash, and then either play a damage sound or schedule EnemyDefeat 0.1 s later. The HP bar runs
 * through actualState: RefreshHP sets it and EnemyHPController moves the Image fill toward it.
 * Start sets MaxHP from the player's level, fills HP, caches the player and adds this enemy to
 * StageTimeScript.NoEnemiesOnField, which EnemyDefeat decrements.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A2Script : MonoBehaviour
{
    /// <summary>
    /// Cached in Start from the object tagged Player and read every physics step. Start throws if
    /// no object carries that tag.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

   
    /// <summary>
    /// Drop timer stepped by RandomizeDrop through 0, 1 and 2. EnemyDefeat spawns the orb only when
    /// it is 2 at the moment of death.
    /// </summary>
    int i;

    /// <summary>
    /// Inspector value. EnemyDefeat spawns the recovery drop only when it equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float enemySpeed = 3f;
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float rangePersecution = 6.5f;
    public float MaxHP = 40;
    private float inicialSpeed = 2;
    /// <summary>
    /// Rate, in fill units per second, at which EnemyHPController moves the bar toward actualState.
    /// </summary>
    private float speed = 100f;




    /// <summary>
    /// Static flags are shared by all instances of this class; the cooldown and knockback flags
    /// are kept per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    /// <summary>
    /// Damage methods can push this below zero. CheckHP counts any value at or below zero as
    /// defeat, and EnemyHPController later clamps it to 0.
    /// </summary>
    public float actualHP;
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

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s after a hit and blocks chasing and most hit branches.
    /// EnemyKnockBack lasts 0.3 s and gates only the BulletGatlingun branch.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    //Enemy HP Bar
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction (HP / MaxHP). RefreshHP writes it and EnemyHPController reads it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;







    void Start()
    {

        // Counts this enemy as present on the field. EnemyDefeat subtracts it again.
        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField + 1;


        // Runs before actualHP is set, so the starting HP uses the level-based MaxHP.
        EnemyMaxHP();
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not just for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;


        // Replaces any inspector-assigned Rigidbody2D with the one on this object.
        rb2D = GetComponent<Rigidbody2D>();
        // Going through Vector2 drops the z value, so the enemy ends at z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;

        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Net effect of these lines: the fill becomes HP / MaxHP, which is 1 because actualHP was
        // just set to MaxHP. actualState also becomes 1, so EnemyHPController has nothing to
        // animate at first.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);



    }


    void FixedUpdate()
    {
        // Move is set true first and may be switched off below, and the last write in the step
        // wins. For example, at distance 0.5 the chase still steps, but the rangeClose branch
        // leaves Move false.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();


        // Keeps the HP canvas one unit above CanvasPos in world space on every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);



        // Every range check below compares against this one distance.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback sets speed to 0; otherwise it is reset to 3 each step, overriding the
        // inspector value of enemySpeed.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }

        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        //==Chasing==//
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {

            // MoveTowards never overshoots. Each step moves at most enemySpeed * deltaTime (3 *
            // 0.02 = 0.06 units with the default fixed step) and stops exactly on the player.
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);

            animator.SetBool("Move", true);

        }

        // Between rangeClose and rangePersecution, Move stays true from the top of the step.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }

        if (playerPos < rangeClose)
        {

            enemySpeed = 0;

            animator.SetBool("Move", false);


        }

        else
        {
            enemySpeed = 3f;

        }


        // Attack stays true for 2 s after a shot (see CanAttack), so this fires at most one
        // projectile every 2 s while the player is in range.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        //Flip no eixo X

        if (player.position.x < transform.position.x)
        {
            // Scale x is +1 when the player is to the left and -1 when to the right, and the
            // canvas x scale takes the same sign. When both x positions are equal, neither branch
            // runs and the last facing is kept.
            transform.localScale = new Vector3(1, 1, 1);
            // faceLeft is static, so it holds the facing of whichever instance ran this code last.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }



        // Starts a new RandomizeDrop on every physics step. Only runs started while i is 0 do
        // anything; the others end at once.
        StartCoroutine("RandomizeDrop");
        UnityEngine.Random.Range(0, RandomDrop.Length);

    }


    /// <summary>
    /// Sets the cooldown flag before spawning, so the next FixedUpdate cannot fire again until
    /// CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine("CanAttack");
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;

    }

    void CheckMoving()
    {
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. So i is
    /// 2 for about the third and fourth second of each cycle.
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










    //INICIO DAS REFERENCIAS DE ATAQUE (DANO) SOFRIDOS PELO INIMIGO

    void OnTriggerEnter2D(Collider2D col)
    {

        // Every tag branch runs the same steps: particles, HP loss, CheckHP, knockback window,
        // colour flash. Only this branch puts particles at the hitting collider and is gated by
        // the 0.3 s EnemyKnockBack window; the others use PointImpact and the 0.1 s window.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // DownHP must run before CheckHP, because CheckHP reads actualHP to decide whether
            // this hit is lethal.
            DownHP();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");








        }

        // Bullet uses DownHP as well, so it deals the same 12 damage as BulletGatlingun.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);




            DownHP();

            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPb();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPc();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPd();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPe();
            CheckHP();

            StartCoroutine("OutOfKnockBack");

            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPG();

            CheckHP();

            StartCoroutine("OutOfKnockBack");



            StartCoroutine("ChangeColorEnemy");



        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);



            DownHPS();

            CheckHP();

            StartCoroutine("OutOfKnockBack");



            StartCoroutine("ChangeColorEnemy");



        }



    }


    /// <summary>
    /// The DownHP variants subtract fixed amounts: 12 here, 25 for grenades, 22 for splash, and 14,
    /// 23, 30 and 35 for B to E. Example with the default MaxHP of 40: BulletD leaves 10 HP and a
    /// target of 0.25, then a Bullet leaves -2 HP and a target of -0.05.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 12;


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
        actualHP -= 14;


        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 23;


        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 30;


        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 35;


        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Negative HP also counts as lethal. Defeat is delayed 0.1 s through Invoke; otherwise the
    /// damage sound plays on audioSource, restarting any clip it was already playing.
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
    /// Only stores the target; the visible bar changes later, in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }


    /// <summary>
    /// With speed 100 and the default 0.02 s fixed step, each call can move the fill by 2. That is
    /// more than the whole 0–1 range, so the bar reaches its target in one physics step. The HP
    /// clamps run after the bar update.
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
    /// Destroy takes effect after the current frame, so the spawns and score updates below still
    /// run. Defeat particles always spawn, the orb only if i is 2, and the recovery drop only if
    /// DropRecovery is 1. Player experience rises by 25, points by 30, and the field enemy count
    /// drops by one.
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



        //AddExp
        PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 30;

        StageTimeScript.NoEnemiesOnField = StageTimeScript.NoEnemiesOnField-1;


    }

    /// <summary>
    /// Sets MaxHP only when the player's level is exactly 5, 10, 15, 20 or 25. Any other level,
    /// such as 7, keeps the inspector value (40 by default).
    /// </summary>
    void EnemyMaxHP()
    {



        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 25f;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 26f;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 35f;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 42f;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 48f;
        }
    }


    /// <summary>
    /// Both flags turn on together, but they end at 0.1 s and 0.3 s.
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
    /// Shows a yellow tint (blue at about 0.67) for 0.1 s, then translucent white (alpha about
    /// 0.71) for 0.1 s, and ends on opaque white whatever colour the sprite had before the hit.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color TouchOne = new Color(1f, 1f, 0.666666686f, 1f);
        spriteRenderer.color = TouchOne;

        yield return new WaitForSeconds(0.1f);

        //whitealfa
        Color TouchTwo = new Color(1f, 1f, 1f, 0.705882370f);
        spriteRenderer.color = TouchTwo;

        yield return new WaitForSeconds(0.1f);

        //white
        Color TouchThree = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = TouchThree;
    }


    //draw para visualiar a area de visao, alcance e ataque

    private void OnDrawGizmos()
    {
        // Draws the vision, close and attack radii. rangePersecution, which gates chasing, is not
        // drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }



}
