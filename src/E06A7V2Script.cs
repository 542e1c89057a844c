/*
 * An enemy that scales its health and the damage it takes to the player's level, shoots a
 * projectile when the player is close, and gives experience and points when killed. Start sizes
 * health through EnemyMaxHP. FixedUpdate then checks range on every physics step, fires through
 * Attacking, and keeps the health bar, its label and the bar's canvas next to the enemy. A trigger
 * hit from a tagged bullet runs DownHP and then CheckHP, which schedules EnemyDefeat once health
 * reaches zero. At defeat, the counter stepped by RandomizeDrop and the random roll held in test
 * decide whether an orb or a recovery item spawns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06A7V2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    float inicialSpeed = 2f;
    /// <summary>
    /// Used only as the rate of the health bar animation in EnemyHPController.
    /// </summary>
    float speed = 100f;
    private Transform player;
    /// <summary>
    /// Drop cycle counter that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns an orb
    /// only when it is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this class shares it; one enemy turning changes it
    /// for all others. OnRange and Attack belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public float MaxHP;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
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
    /// <summary>
    /// Static, so it is shared by every instance of this class; Start and CheckHP each set it
    /// false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;
    
    public float PLD;
    /// <summary>
    /// Health removed by each bullet hit, set in EnemyMaxHP from the player level.
    /// </summary>
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the health bar (actualHP over MaxHP); RefreshHP sets it and
    /// EnemyHPController moves the bar toward it.
    /// </summary>
    float actualState;
    
    public Transform CanvasPos;
    public GameObject CanvasE;
    
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, because it fills MaxHP, which is read just below.
        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP; //Max HP
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // The player is looked up by tag once, and FixedUpdate reuses the cached transform on
        // every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void FixedUpdate()
    {
        // Distance is measured from the Rigidbody position; a shot also needs Attack to be false,
        // which CanAttack restores, and PlayerScript.ToEvent to be 0.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The enemy only fires while the player is on its left.
        if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0f && player.position.x < transform.position.x)
        {
            //Attacking
        Attacking();
        }
        //Move
        if(player.position.x < transform.position.x)
        {
            // When both x positions are equal, neither branch runs and faceLeft keeps its last
            // value.
            faceLeft = true;
        }else if(player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // A new RandomizeDrop coroutine starts here and again below on every physics step; only
        // those that find i at 0 change anything.
        StartCoroutine(RandomizeDrop());
        animator.SetBool("Move", true);
        // The label is rewritten on every step, though MaxHP is set only in Start.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        
        // Keeps the health bar canvas one unit above the CanvasPos anchor.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        StartCoroutine(RandomizeDrop());
        //DropRecoveryRandom
        int myInt = Random.Range(0, RandomDrop.Length);
        // The roll is redone on every step, so EnemyDefeat sees the value from the last step
        // before it runs.
        test = myInt;
    }
    public float test;
    void Attacking()
    {
        // Set before the shot so FixedUpdate cannot fire again until CanAttack clears it, which
        // allows at most one projectile every 2 seconds.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // While EnemyOnKnockBack is true, for 0.1 s after a hit, further bullets do no damage.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false) 
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // DownHP has to run before CheckHP so the check sees the reduced health.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    public void DownHP()
    {
        // Example at level 0: PLDamage is 0.5 and MaxHP is 17, so one hit leaves 16.5 and a fill
        // of about 0.97.
        actualHP = actualHP - PLDamage; //Damage
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Invoke calls the method by name, 0.1 s later, so renaming EnemyDefeat breaks this
            // call.
            Invoke("EnemyDefeat", 0.1f);
        } else { 
                // The damage sound plays only on hits that leave the enemy alive.
                audioSource.clip = soundDamage; 
                audioSource.Play(); 
              }
    }

    public void RefreshHP(float healthPercentage)
    {
        // The fraction can drop below zero after the killing hit; Image.fillAmount keeps what it
        // is given within 0 to 1.
        actualState = healthPercentage;
    }
    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so at a 0.02 s step the
            // allowed change is 2. That is more than the full 0 to 1 range, so the bar reaches its
            // target in a single step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // The clamp runs after the fill target has already been taken, so it does not move the
        // bar's target.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only while RandomizeDrop holds i at 2, which is the last 2 seconds of its
        // 4 second cycle.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // test is a float that holds the int roll, so this matches a roll of exactly 1.
        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        
        // Rewards: level 25 or above gives 25 experience and 29 points; below 25 gives 18 and 15.
        if (PlayerScript.PlayerLevel >= 25f)
        { 
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29;
        }
        else if(PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 18;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15;
        }
        
        if(GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is 2 × level + 0.5, so the (PLDamage + 0.5) below equals 2 × level + 1.
        PLDamage = (PLD * 2) + 1f - 0.5f;
        //0hp
        if(PlayerScript.PlayerLevel < 5f)
        {
            // Each band multiplies 2 × level + 1 by its factor and adds 2. At level 3 that is 7 ×
            // 15 + 2 = 107 health against 6.5 damage per hit, so 17 hits.
            MaxHP = ((PLDamage + 0.5f) * 15f) + 2f; 
        }
        //5hp
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 14f) + 2f;
        }
        //10hp
        if(PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            // At level 10: 21 × 12 + 2 = 254 health against 20.5 damage per hit, so 13 hits.
            MaxHP = ((PLDamage + 0.5f) * 12f) + 2f;
        }
        //15hp
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 9f) + 2f;
        }
        //20hp
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 2f;
        }
        //25
        if (PlayerScript.PlayerLevel >= 25f)
        {
            // The six level ranges do not overlap. At level 25: 51 × 5 + 2 = 257 health against
            // 50.5 damage per hit, so 6 hits.
            MaxHP = ((PLDamage + 0.5f) * 5f) + 2f;
        }
    }
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack blocks new hits for 0.1 s, while EnemyKnockBack stays true for 0.3 s in
        // total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    {
        Color color0 = new Color(1, 1, 0.6666667f, 1);
        // The flash lasts 0.2 s: a yellow tint (blue lowered), then white at reduced alpha, then
        // opaque white, which overwrites any earlier sprite color.
        spriteRenderer.color = color0;
        yield return new WaitForSeconds(0.1f);
        Color color1 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = color1;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1,1,1,1);
        spriteRenderer.color = color2;
    }
    IEnumerator RandomizeDrop()
    {
        // A run that starts while i is nonzero ends at once. A run that starts at 0 sets i to 1
        // after 1 s, to 2 after another 1 s, and back to 0 after 2 more. Many runs start during
        // the first second, and each steps i along the same path.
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
    void OnDrawGizmos()
    {
        // Draws the three ranges as green wire circles in the editor; only rangeAttack is read
        // while the game runs.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);        
    }
}
