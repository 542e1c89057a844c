/*
 * Runs one enemy from spawn to defeat. Start turns PlayerScript's static level into damage and
 * maximum health. Each physics step, FixedUpdate measures the distance to the tagged player,
 * chases, flips the sprite and health canvas, and may open a volley. Trigger contacts pick a
 * DownHP variant by tag and then run CheckHP, a knockback timer and a flash. actualHP and
 * actualState carry health between these calls, and defeat adds experience and score to
 * PlayerScript statics.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chases the player, fires two projectiles per attack cycle and takes tag-dependent damage. Only
/// faceLeft and enemyDefeated are static and shared; each instance keeps its own other flags.
/// </summary>
public class E05EV3EScript : MonoBehaviour
{
    /// <summary>
    /// Looked up once in Start by the Player tag and read every physics step afterward, so the
    /// player must be in the scene first.
    /// </summary>
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Cycled through 0, 1 and 2 by RandomizeDrop; an orb drops only if EnemyDefeat runs while this
    /// is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Stores a distance to the player, refreshed each physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// Overwritten each physics step from the knockback flag before the chase reads it.
    /// </summary>
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Holds the facing of whichever instance last ran its facing check.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public bool CanMove;

    //prefabs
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

    /// <summary>
    /// Assigned only for gatling hits, so their particles appear at the bullet, not at PointImpact.
    /// </summary>
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Computed as 2 × level + 0.5; level 15 gives 30.5.
    /// </summary>
    public float PLDamage;
    
      public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Fraction the bar moves toward; written only through RefreshHP and in Start.
    /// </summary>
    float actualState;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Bar step per second; 100 × 0.02 s is 2 per step, which covers the full 0 to 1 range, so each
    /// change lands in one step.
    /// </summary>
    float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {  
        // This layer-pair setting is global: layers 9 and 10 stop colliding for all objects, and
        // it persists after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // MaxHP has to be computed before actualHP is filled from it.
        EnemyMaxHP();
        
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Passing through Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The bar ends at actualHP / MaxHP, which is 1 because health starts full; the earlier
        // writes are overwritten.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
        
        
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        // The canvas is repositioned 1 unit above CanvasPos every step so it tracks the enemy.
        CanvasE.transform.position=new Vector2(CanvasPos.transform.position.x, CanvasPos.transform.position.y +1f);
        playerPos = Vector2.Distance(player.transform.position, rb2D.position);

        if (EnemyOnKnockBack){
            enemySpeed=0f;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed=3.5f;
        }

        // All four conditions must hold: player within rangePersecution, no knockback, no active
        // volley, ToEvent zero. Each step moves at most 3.5 × 0.02 = 0.07 units with a 0.02 s
        // step, stopping on the player's point rather than overshooting.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 target = new Vector2(player.transform.position.x, player.transform.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3.5f;
        }

       
        // If ToEvent is nonzero while the distance is under rangeAttack, only the last branch can
        // act: below rangeClose OnRange becomes false, but at a distance like 1.8 it keeps its old
        // value. A distance exactly equal to rangeAttack also changes nothing.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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

        // Player to the left gives body scale x +1 and canvas +0.2; player to the right gives -1
        // and -0.2. Equal x changes neither.
        if (player.transform.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.transform.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Uses the OnRange value just computed, so a volley can begin in the same step the player
        // comes into range.
        Attacking();

        // Starts one more RandomizeDrop coroutine each physics step; they all share i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// CanAttack keeps Attack set for 3 s, limiting volleys to one per 3 s and pausing the chase
    /// meanwhile.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot is scheduled by method name, so a rename breaks it; it fires 0.5 s
            // later from the current ProjectilSpawn.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// After a volley opens, CanMove is restored at 0.5 s and Attack at 3.0 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// Starting from i = 0 it sets 1 after 1 s, 2 after 2 s and 0 after 4 s; if i is not 0 the run
    /// does nothing.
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
    /// At most one damage branch fires per contact, since the tags differ. The gatling branch waits
    /// on EnemyKnockBack (0.3 s), while the rest wait on EnemyOnKnockBack (0.1 s).
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage is applied before CheckHP reads actualHP, and the knockback coroutine then
            // blocks repeat contacts.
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

        // Grenade deals 30 and splash 25 whatever the player's level.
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
            if (PlayerScript.OnHG != 0)
            { }
        }
    }

    /// <summary>
    /// At level 15 this takes 30.5; MaxHP there is 31 × 3 + 35 = 128, so five plain hits leave 128
    /// - 152.5 below zero and defeat the enemy.
    /// </summary>
    public void DownHP()

    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }
     public void DownHPG()

    {
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);


    }
     public void DownHPS()

    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Base damage plus 10; C, D and E add 9, 6 and 7, so at level 5 they deal 19.5, 16.5 and 17.5.
    /// </summary>
    public void DownHPb()

    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()

    {
        actualHP -= PLDamage + 9;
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

    /// <summary>
    /// Health can be below zero here until EnemyHPController clamps it. Defeat runs 0.1 s later by
    /// method name, and any other result plays the damage clip.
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
    /// Stores the fraction only; the bar catches up in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Runs from FixedUpdate; the bar target is set before actualHP is clamped into 0 to MaxHP.
    /// </summary>
    private void EnemyHPController()
    {


         if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if(actualHP>=MaxHP)
        {
            actualHP=MaxHP;
        }
        if(actualHP<0)
        {
            actualHP=0;
        }

    }

    /// <summary>
    /// Because Destroy is deferred to the end of the frame, the particle, drop and reward lines
    /// after it still execute.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 22;
        PlayerScript.Score += 40;

    }

    /// <summary>
    /// Damage follows every level, but MaxHP changes only at levels 5, 10, 15, 20 and 25 and
    /// otherwise keeps its serialized value. At level 20, PLDamage is 40.5 and MaxHP is 41 × 3 + 35
    /// = 158.
    /// </summary>
    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 -0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage+0.5f )*3)+ 35;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage+0.5f)*3) + 35;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage+0.5f)*3) + 35;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage+0.5f)*3) + 35;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage+0.5f)*3) + 35;
        }

    }

    

    
    

    /// <summary>
    /// Both flags are per instance, so one hit pauses chasing and hit registration only for the
    /// instance that was hit.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        // Chasing resumes after 0.1 s; gatling hits register again after 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    /// <summary>
    /// Shows a tint with reduced blue, then translucent white, 0.1 s each, and ends opaque white.
    /// Parallel sequences from quick hits end in whichever finishes last.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = newColor;

        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = newColor;

        yield return new WaitForSeconds(0.1f);
        newColor = new Color(1, 1, 1, 1);
        spriteRenderer.color = newColor;

    }

    /// <summary>
    /// Editor gizmos for the vision, close and attack radii.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }


}
