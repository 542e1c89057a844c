/*
 * Controls one ranged enemy: it pursues the player, shoots two-projectile bursts, loses health to
 * tagged trigger hits, and on death spawns effects, drops and rewards. Start computes MaxHP from
 * the static player level and fills the health bar. FixedUpdate then, every physics step, moves
 * the bar, measures the distance to the player, chases, updates OnRange, turns toward the player
 * and calls Attacking. OnTriggerEnter2D handles hits by subtracting damage, calling CheckHP, and
 * starting knockback and flash coroutines whose flags gate further hits and the chase. Level and
 * event state come from static PlayerScript fields, which also receive experience and score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E013V3GScript : MonoBehaviour
{

    public float enemySpeed = 4.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Pursuit radius used by FixedUpdate; with the defaults the enemy moves toward the player from
    /// 5 units and begins shooting below 2.5.
    /// </summary>
    public float rangePersecution = 5f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Per-second rate for the health bar fill in EnemyHPController; 100 with a 0.02 s step gives 2
    /// per step, more than the bar's 0..1 range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100f;


    Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Counter cycled 0, 1, 2 by RandomizeDrop; the orb spawns in EnemyDefeat only if it reads 2 at
    /// that moment.
    /// </summary>
    int i;
    /// <summary>
    /// The recovery pickup spawns on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is written by every live instance each step, so with several of these enemies
    /// the last one to update wins.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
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

    Transform colPos;

    public float PLD;
    /// <summary>
    /// Plain-bullet damage computed from the player level in EnemyMaxHP; BulletB through BulletE
    /// add 12, 10, 9 and 7 to it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Fill fraction the health bar moves toward; written by RefreshHP.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {
        // A global Physics2D setting: every object on layers 9 and 10 stops colliding with the
        // other layer, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Computes MaxHP, so it must come before actualHP is set; at levels other than 5, 10, 15,
        // 20 or 25, MaxHP stays at its inspector value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The starting bar is decided only by the last fillAmount assignment and RefreshHP, both
        // actualHP / MaxHP, which equals 1 at spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        // Holds the health canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // During knockback enemySpeed is 0, so the MoveTowards call below moves nothing.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 4.5f;
        }

        // The chase requires the player within rangePersecution, no knockback, no running attack
        // and ToEvent at 0; the enemy therefore stays in place for the 3 s that Attack remains
        // true.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {

            Vector2 targetPosition = new Vector2(player.position.x,player.position.y);
            // Moves at most enemySpeed * deltaTime per step, 0.09 units at 4.5 and 0.02 s, and
            // stops exactly on the target instead of overshooting.
            Vector2 loquesea = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(loquesea);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }
        //ATack ===========================================================//
        if (playerPos < this.rangeAttack && PlayerScript.ToEvent == 0)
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
        //ATack ===========================================================//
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
        // Starts a RandomizeDrop every step; only those that see i at 0 change anything.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Fires only when OnRange is set, Attack is false and ToEvent is 0. One projectile spawns now
    /// and another after 0.5 s, and CanAttack clears Attack later; until then, new attacks and the
    /// chase are both blocked.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot is looked up by the method name string, so it depends on
            // SpawnProjectil keeping that exact name.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s overall, which limits firing to one
    /// two-shot burst per 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Moves i to 1 after 1 s, to 2 after another 1 s, then back to 0 after 2 s, leaving i at 2 for
    /// roughly 2 s of every 4 s. Each run that starts while i is 0 performs this whole sequence.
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
    /// Every tag branch runs particles, its damage method, CheckHP, knockback and flash in that
    /// order. Gatlingun hits check EnemyKnockBack, set for 0.3 s, and place particles at the
    /// bullet; all other tags check EnemyOnKnockBack, set for 0.1 s, and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                // CheckHP reads actualHP, so damage has to be applied first.
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Grenade")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "Splash")
        {
            if (EnemyOnKnockBack == false)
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
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    public void DownHP()
    {
       
            actualHP = actualHP - (PLDamage);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        
            // Grenades always remove 40 HP, independent of the player level.
            actualHP = actualHP - (40);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {

            actualHP = actualHP - (30);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {

            actualHP = actualHP - (PLDamage + 12);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {

            // Example at level 10: PLDamage is 20.5, so BulletC removes 30.5 from a MaxHP of 108,
            // and the fourth hit brings it below 0.
            actualHP = actualHP - (PLDamage + 10);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {

            actualHP = actualHP - (PLDamage + 9);
            RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {

            actualHP = actualHP - (PLDamage + 7);
            RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Schedules EnemyDefeat 0.1 s later once actualHP is 0 or less, and otherwise plays the damage
    /// sound. enemyDefeated is static and shared by all instances.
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
    /// Expects the health fraction; it may be negative, since actualHP is clamped only in
    /// EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// Moves the bar toward actualState, then limits actualHP to 0..MaxHP; the limit is applied
    /// after the fraction has already been passed on.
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
    /// Destroy is deferred to the end of the frame, so the spawns and reward updates below it still
    /// execute. Each kill adds 18 experience and 22 score.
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

        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 22;
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Level 15 gives PLDamage 15 * 2 + 1 - 0.5 = 30.5 and MaxHP (30.5 + 0.5) * 3 + 40 = 133;
        // level 20 gives 40.5 and 41 * 3 + 35 = 158.
        PLDamage = (PLD * 2) + 1 - 0.5f;


        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 50;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 45;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 40;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 30;
        }
        



    }

    /// <summary>
    /// Started again on every hit. The 0.1 s flag stops the chase and non-Gatlingun hits, and the
    /// 0.3 s flag stops Gatlingun hits. An earlier run can reset a flag while a later hit's run is
    /// still waiting.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
     
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);

        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);

        EnemyKnockBack = false;

    }
    /// <summary>
    /// Runs a 0.2 s hit flash: a tint, then partial transparency, then the normal opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);


    }
    /// <summary>
    /// Editor-only circles for rangeVision, rangeClose and rangeAttack around the transform.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
    

}
