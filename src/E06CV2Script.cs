using UnityEngine;
using System.Collections;

/// <summary>
/// Shooter variant damaged only by BulletGatlingun, whose max HP and damage per hit both come from
/// the player's level at Start. faceLeft and enemyDefeated are static; other flags are per enemy.
/// </summary>
public class E06CV2Script : MonoBehaviour
{
    // Variables For Enemy
    public SpriteRenderer spriteRenderer; // Enemy sprite
    public Animator animator; // Enemy animations
    public Rigidbody2D rb2D; // Physical body
    public Collider2D colaider; // Show the collider of the enemy
    private Transform player;
    /// <summary>
    /// Cycles 0, 1, 2 through RandomizeDrop; the orb drops when it is 2 at death.
    /// </summary>
    private int i; // Which object of the array do i get
    public float DropRecovery; // Which object of the array do i get
    public float[] RandomDrop; // Variable to randomize drop
    public float rangeVision = 5f; // Limit of the enemy vision
    public float rangeClose = 1f; // Limit of the enemy pursuit
    public float rangeAttack = 2f; // Limit of the enemyattack distance
    //Variables for player
    public float playerPos; // Current player position
    // Variables For Sprite Rotation
    public static bool faceLeft; // Set the way the enemy has to face
    public bool OnRange; // If the player is inside the enemy vision 
    public bool Attack; // Attack with the enemy
    private float inicialSpeed = 2f; // Enemy walking speed
    /// <summary>
    /// Fill rate for MoveTowards; at 100 per second it reaches any target in one step, so the bar
    /// effectively jumps.
    /// </summary>
    private float speed = 100;
    // Variables for Enemy Defeat
    public float actualHP; // Current HP of the enemy
    public float MaxHP; // Max HP managment
    public Transform EnDefPartic; // Position of the particles at the moment of the enemy's death
    public Transform PointImpact; // Position of the enemy at the moment of impact
    public Transform SpawnOrbe; // Position of where will the orb appear at the moment of the enemy's death
    public Transform ProjectilSpawn; // Position of where will appear the projectile
    public Transform SpawnDropRecovery; // Position of where the Drop will Spawn
    public GameObject EnemyDefeatParticlesPrefab; // Enemy death animation
    public GameObject HitParticlesPrefab; // Impact animation on the enemy
    public GameObject OrbePrefab; // Object when the enemy dies and makes it drop something
    public GameObject ProjectilPrefab; // Enemy projectile
    public GameObject DropRecoveryPrefab; // Healing drop
    public static bool enemyDefeated; // If the enemy HP value is equal to 0
    public bool EnemyOnKnockBack; // If the enemy can be reached by hits or be pushed back
    public bool EnemyKnockBack; // If the enemy can move
    // Sound Managment
    public AudioSource audioSource; // Audio management
    public AudioClip soundDamage; // Enemy damage sound
    private Transform colPos; // Recollect the position of the shoot that interact with the enemy

    // canvas
    public float PLD; // PlayerLevelDamage, recollect the level of the player
    public float PLDamage; // Player damage with the bonus
    public UnityEngine.UI.Image EnemyHPBarr; // Show the enemy HP
    public UnityEngine.UI.Text EnemyMaxHPtext; // Text to show the enemy Hp Max
    private float actualState;
    
    public Transform CanvasPos; // Position of the Canvas
    public GameObject CanvasE; // Canvas instance

    public float test; // Debugg enemy Drop

    /// <summary>
    /// EnemyMaxHP must run before actualHP = MaxHP, or HP would start at the inspector value.
    /// </summary>
    void Start()
    {
        // Damage with the playerlevel
        PLD = PlayerScript.PlayerLevel;
        // MaxHP with the playerlevel
        EnemyMaxHP();
        // Layer managment
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP; // Refresh the actual HP instantly
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>(); // Set the Rigidbody of the enemy
        transform.position = new Vector2(transform.position.x, transform.position.y); // Set the position of the enemy
        enemyDefeated = false; // The enemy doesn't start defeated
        EnemyOnKnockBack = false; // The enemy starts not paralized
        Attack = false; // The enemy doesn't start attacking
        // Set the player transform as origin to be able to face the enemy to the target
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void FixedUpdate()
    {
        // Get the direction between player and enemy
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attack
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x) 
        {
            Attacking();
        }

        // Direction managment
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // Drop related management
        StartCoroutine(RandomizeDrop()); // Randomize drop
        // HP managment
        animator.SetBool("Move", true); // Play the move animation
        // Rewritten every physics step even though MaxHP only changes in Start.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController(); // Control the Hp bar
        // Keeps the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f); // Change the position of the canvas

        // Debugg enemy Drop
        StartCoroutine(RandomizeDrop());
        // Random.Range with ints excludes the upper bound, giving 0 to Length-1. An empty
        // RandomDrop makes the result 0, so test is never 1.
        int r = Random.Range(0, RandomDrop.Length); // Choose an index of the drop array
        // EnemyDefeat reads this; the healing drop spawns only if the last roll was 1.
        test = r; // Test in the inspector endemy to see if it random the drop
    }
    private void Attacking()
    {
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    private IEnumerator RandomizeDrop()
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
    /// Only the gatling tag does damage, and hits are ignored during the 0.1 s EnemyOnKnockBack
    /// window.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Handling the knockback of the enemy after a hit
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
    }
    public void DownHP() // Damage managment
    {
        // Damage equals PLDamage. Level 1: 0.5 + 2 - 1 = 1.5.
        actualHP -= PLDamage;
        // Only the bar target is set here; the fill follows in EnemyHPController.
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Invoke by method name with a 0.1 s delay; repeated lethal hits in that window can spawn
    /// repeat drops and rewards.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false; // Check the current HP of the enemy
        if (actualHP <= 0) // The enemy has been killed
        {
            Invoke("EnemyDefeat", .1f);
        }
        else
        {
            audioSource.clip = soundDamage; // Sound managment
            audioSource.Play(); // Damage Sound is playing.
        }
    }
    public void RefreshHP(float healthPercentage) // The HP bar change
    {
        actualState = healthPercentage;
    }
    private void EnemyHPController() // Controll the hp bar
    {
        // Exact float comparison; MoveTowards lands exactly on the target, so this settles.
        if (EnemyHPBarr.fillAmount != actualState) // If the current hp is different of the state of the hp bar
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); // Set the current hp equal to state of the hp bar
        // Clamping runs after the bar target is taken, so an overkill ratio below zero still
        // reaches RefreshHP; fillAmount clamps it at 0.
        if (actualHP >= MaxHP) // If the hp bar its at maximun value
        { 
            actualHP = MaxHP; // Set the actual value
        }
        if (actualHP < 0) // If the actual value its less than 0
        {
            actualHP = 0; // Set equal to 0
        }
    }
    public void EnemyDefeat()
    {
        // Destroy is deferred to end of frame, so the spawns and rewards below still run.
        Destroy(gameObject); // The enemy will be eliminated
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); // Deathly particles
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);// The orb is spawned
        }
        // test holds the last random index, not the DropRecovery field.
        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); // The drop is spawned
        }
        // Level 25 and above gives 25 experience and 29 points; below that, 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25; // Expirience of the game at max level
            PlayerScript.LevelPoints += 29; // Points of the game at max level
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18; // Less Expirience of the game if not max level
            PlayerScript.LevelPoints += 15; // Less Points of the game if not max level
        }
        // Writes an E07 flag on Stage0Script from this E06 variant.
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1f; // Mark this enemy as present on stage 1
        }
    }
    /// <summary>
    /// MaxHP tracks player damage so hits-to-kill shrink with level. Level 1: PLDamage 1.5, MaxHP
    /// (1.5+0.5)*25+2 = 52, 35 hits. Level 25: PLDamage 49.5, MaxHP 50*12+2 = 602, about 13 hits.
    /// </summary>
    private void EnemyMaxHP() // Change Max HP Based on Player Level
    {
        PLD = PlayerScript.PlayerLevel; // Get the level
        PLDamage = .5f + PLD * 2 - 1; // Change Damage with Lvl
            if (PlayerScript.PlayerLevel < 5)
            {
                MaxHP = (PLDamage + .5f) * 25 + 2;
            }
            if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
            {
                MaxHP = (PLDamage + .5f) * 20 + 2;
            }
            if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
            {
                MaxHP = (PLDamage + .5f) * 18 + 2;
            }
            if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
            {
                MaxHP = (PLDamage + .5f) * 15 + 2;
            }
            if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
            {
                MaxHP = (PLDamage + .5f) * 14 + 2;
            }
            if (PlayerScript.PlayerLevel >= 25)
            {
                MaxHP = (PLDamage + .5f) * 12 + 2;
            }
    }
    /// <summary>
    /// Hits are blocked for 0.1 s, then EnemyKnockBack stays set 0.2 s more, 0.3 s in total.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f); // The enemy can be reached by hits or be pushed back
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f); // The enemy will be paralyzed for a short time
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Tint, then fade, then back to opaque over 0.2 s, matching the knockback timing.
    /// </summary>
    private IEnumerator ChangeColorEnemy() // Change color of the enemy when take damage
    {
        Color A = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = A;
        yield return new WaitForSeconds(.1f);
        Color B = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = B;
        yield return new WaitForSeconds(.1f);
        Color C = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = C;
    }
    private void OnDrawGizmos() // This area is responsible of the circles that indicates the range to the attack or to the pursuit
    {
        // Enemy Vision
        Gizmos.color = Color.green; // The color of the circle is green
        Gizmos.DrawWireSphere(transform.position, rangeVision); // The circle is following the position of the enemy all the time
        // Enemy Close 
        Gizmos.DrawWireSphere(transform.position, rangeClose); // The circle is following the position of the enemy all the time
        // Attack Distance
        Gizmos.DrawWireSphere(transform.position, rangeAttack); // The circle is following the position of the enemy all the time
    }
}
