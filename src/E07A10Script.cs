using System.Collections;
using UnityEngine;

/// <summary>
/// Melee-range shooter that takes hits from many tags; gatling and base bullets scale with level,
/// other bullet tags add a fixed bonus, and grenade and splash are flat. Static flags are shared by
/// every instance of this class.
/// </summary>
public class E07A10Script : MonoBehaviour
{
    // Variables For Enemy
    public SpriteRenderer spriteRenderer; // Enemy sprite
    public Animator animator; // Enemy animations
    public Rigidbody2D rb2D; // Physical body
    public Collider2D colaider; // Show the collider of the enemy
    private Transform player;
    private int i; // Which object of the array do i get
    /// <summary>
    /// Only 1 triggers the heal; nothing in this class assigns it, so it holds its inspector value.
    /// </summary>
    public float DropRecovery; // If 1 || 2 Spawn a heal || !1 !2 dont spawn a heal
    public float[] RandomDrop; // Variable to randomize drop
    public float rangeVision = 6f; // Limit of the enemy vision
    public float rangeClose = 1f; // Limit of the enemy pursuit
    public float rangeAttack = 2f; // Limit of the enemyattack distance
    /// <summary>
    /// Overwritten in Start by EnemyMaxHP, so the inspector value has no effect.
    /// </summary>
    public float MaxHP = 29f; // Max HP of the Enemy
    //Variables for player
    public float playerPos; // Current player position
    // Variables For Sprite Rotation
    public static bool faceLeft; // Set the way the enemy has to face
    public bool OnRange; // If the player is inside the enemy vision 
    public bool Attack; // Attack with the enemy
    private float inicialSpeed = 2f; // Enemy walking speed
    private float speed = 100;
    // Variables for Enemy Defeat
    public float actualHP; // Current HP of the enemy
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
        EnemyKnockBack = false; // The enemy can move
        Attack = false; // The enemy doesn't start attacking
        // Set the player transform as origin to be able to face the enemy to the target
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Reads the bar's current fill as its target, then sets fill from the HP ratio, which is 1
        // at Start. The RefreshHP below sets the target to 1 as well.
        actualState = EnemyHPBarr.fillAmount; // The actual state of the hp bar it full too
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1; // The HP bar its full
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        // HP managment
        animator.SetBool("Move", true); // Play the move animation
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController(); // Control the Hp bar
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f); // Change the position of the canvas
        // Get the direction between player and enemy
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Attack
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0) 
        {
            Attacking();
        }

        // Direction managment
        if (player.position.x < transform.position.x)
        {
            // Scale is only set when the player is to the left; turning right never restores it,
            // so after the first time it stays at 1.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas shrinks to 0.2 on this branch only and keeps that scale afterwards.
            CanvasE.transform.localScale = new Vector3(0.20f, 0.2f, 1f); // CHange Scale of canvas based of the enemy direction
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // Drop related management
        StartCoroutine(RandomizeDrop()); // Randomize drop

        // Debugg enemy Drop
        int r = Random.Range(0, RandomDrop.Length); // Choose an index of the drop array
        test = r; // Test in the inspector endemy to see if it random the drop
    }
    
    private void Attacking()
    {
        Attack = true;
        // The trigger name must match an Animator parameter, or the call only logs a warning.
        animator.SetTrigger("E07ATrigger");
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Handling the knockback of the enemy after a hit
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
    }
    public void DownHP() // Damage managment
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade deals a flat 20, at least 69% of the 29 base at level 1.
    /// </summary>
    public void DownHPG() // Damage managment
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS() // Damage managment
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb() // Damage managment
    {
        // Bonuses over PLDamage: B +7, C +9, D +5, E +6. At level 1, BulletC deals 1.5+9 = 10.5.
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc() // Damage managment
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd() // Damage managment
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe() // Damage managment
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Every band uses the same formula, so MaxHP = 2*PLDamage + 16. Level 1: PLDamage 2.5, MaxHP
    /// 21. Level 20: PLDamage 40.5, MaxHP 97.
    /// </summary>
    private void EnemyMaxHP() // Change Max HP Based on Player Level
    {
        PLD = PlayerScript.PlayerLevel; // Get the level
        PLDamage = (PLD * 2 + 1 - .5f); // Change Damage with Lvl
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + .5f) * 2 + 15;
        }
    }
    /// <summary>
    /// The delayed Invoke allows repeat defeat calls when several lethal hits land within 0.1 s.
    /// </summary>
    public void CheckHP ()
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
        if (EnemyHPBarr.fillAmount != actualState) // If the current hp is different of the state of the hp bar
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); // Set the current hp equal to state of the hp bar
        if (actualHP >= MaxHP) // If the hp bar its at maximun value
        { 
            actualHP = MaxHP; // Set the actual value
        }
        if (actualHP < 0) // If the actual value its less than 0
        {
            actualHP = 0; // Set equal to 0
        }
    }
    public void EnemyDefeat() // Enemy Died Management
    {
        Destroy(gameObject); // The enemy will be eliminated
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); // Deathly particles
        // Orb and heal rolls are independent, so both can spawn together.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);// The orb is spawned
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); // The drop is spawned
        }
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12;
    }
    /// <summary>
    /// Same timing as the V2 variant: blocked 0.1 s, immobile 0.3 s in total.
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
