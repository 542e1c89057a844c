using UnityEngine;
using UnityEngine.UI;
using System.Collections;
/// <summary>
/// Chases the player, fires two projectiles per attack, flashes and pauses when hit, and grants
/// rewards on defeat. The public static flags are shared by every instance of this class, so one
/// enemy's facing or defeat state is seen by all of them. Hit and attack flags are per enemy.
/// </summary>
public class E0134V2Script : MonoBehaviour
{
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    float inicialSpeed = 2f;
    float speed = 100f;
    public float playerPos;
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
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public Transform ZonePointA;
    public Transform ZonePointB;
    public float OnRangeA;
    public float OnRangeB;
    public bool NextAttack;
    void Start()
    {
        // This turns off collisions between layers 9 and 10 for the whole physics world, not just
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //Picking player current level
        PLD = PlayerScript.PlayerLevel;
        //Setting the enemy's HP
        EnemyMaxHP();
        //Setting the actual HP as max
        actualHP = MaxHP;
        //Taking the rigidbody
        rb2D = GetComponent<Rigidbody2D>();
        //Update the current position of the enemy
        transform.position = new Vector2(transform.position.x, transform.position.y);
        //Condition initial that enemies in general are not defeated
        enemyDefeated = false;
        //Sets the KnockBack Condition(ko) to false
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        //Current position of the player
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //Calling the enemy's HP percentage
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar starts at the real ratio, which is 1 because actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        //Setting the MaxHp enemy
        EnemyMaxHPtext.text = MaxHP.ToString();
        //Calling the function to refresh in each frame the bar of life of the enemy
        EnemyHPController();
        //Setting up the enemy canvas to follow the enemy
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        //Reciving the player position
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //limits of enemy speed
        if (EnemyOnKnockBack == true)
        {
            // Knockback speed is chosen again before the chase every step, so the value set by the
            // range check below only lasts until the next step.
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }
        //Condition to follow the player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 posicionJugador = new Vector2(player.position.x, player.position.y);
            Vector2 movInter = Vector2.MoveTowards(rb2D.position, posicionJugador, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(movInter);
        }
        //Checks if it comes into range to attack and if so, stops the enemy
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }
        //checks whether the player is in range of the enemy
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
        //Conditions to turn the enemy's local scale to its opposite direction
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas x scale is the opposite sign of the body's, so it cancels the parent flip
            // and the HP text is not mirrored.
            CanvasE.transform.localScale = new Vector3(.2f, .2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-.2f, .2f, 1);
        }
        //Calling the Attack function
        Attacking();
        //drop control
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
        //Control of the second attack
        OnRangeA = Vector2.Distance(player.position, ZonePointA.position);
        OnRangeB = Vector2.Distance(player.position, ZonePointB.position);

        // NextAttack is true only when playerPos lies strictly between the player's distances to
        // ZonePointA and ZonePointB.
        if (playerPos > OnRangeA && playerPos < OnRangeB)
        {
            NextAttack = true;
        }
        if (playerPos < OnRangeA && playerPos > OnRangeB)
        {
            NextAttack = false;
        }
        if (playerPos < OnRangeA)
        {
            NextAttack = false;
        }
        if (playerPos > OnRangeB)
        {
            NextAttack = false;
        }
    }
    /// <summary>
    /// Fires one projectile now and one 0.5 s later. Attack stays true for 3 s, so a new volley
    /// starts at most every 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Movement returns after 0.5 s. Attack clears 2.5 s after that, which also lets the chase
    /// resume.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// i goes 0, then 1 after 1 s, then 2 after 2 s, then back to 0 after 4 s. A defeat during the
    /// 2 s while i is 2 drops an orb.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        //damage in the enemy
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    public void DownHP()
    {
        // Each hit removes PLDamage, so at player level 1 it takes 19 hits to go from 46 HP to 0
        // or below (46 / 2.5 = 18.4).
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The delay lets the hit particles and flash start before the object is removed.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            //Sound on damage
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {

        actualState = healthPercentage;
    }
    /// <summary>
    /// speed is 100, so each step can move the fill by 100 × deltaTime, which is more than its
    /// whole 0 to 1 range. The bar reaches the target in one step.
    /// </summary>
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,
            actualState, Time.deltaTime * speed);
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
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject); //Disappears the enemy
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);//Particles after the enemy's death
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);//spawn orb
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);//partial Hp drop
        }
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15; //adding 15 experience
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;//adding 12 stat points
    }
    void EnemyMaxHP()//establishes the maximum life depending on the player's level
    {
        PLD = PlayerScript.PlayerLevel;
        // For example, level 1 gives 2.5 damage per hit and level 5 gives 10.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            // Level 1: (2.5 + 0.5) × 15 + 1 = 46 HP. Level 5 uses the next band: 11 × 14 + 1 = 155
            // HP.
            MaxHP = ((PLDamage + .5f) * 15) + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + .5f) * 14) + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + .5f) * 12) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + .5f) * 10) + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + .5f) * 9) + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + .5f) * 6) + 1;
        }
    }
    /// <summary>
    /// Movement stops for 0.1 s and hits are ignored for 0.3 s.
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
    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellow tint for 0.1 s, then 180/255 transparency for 0.1 s, then normal
        // colour.
        spriteRenderer.color = new Color(1f, 1f, 170 / 255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180 / 255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
