using System.Collections;
using UnityEngine;

/// <summary>
/// This variant has 20 HP, grants 20 experience and takes its player Transform from the inspector
/// instead of searching by tag.
/// </summary>
public class Enemy08Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public BoxCollider2D colaider;
    public float enemySpeed = 2f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeAttack = 1f;
    public float rangePersecution = 5f;
    public Rigidbody2D rb2D;
    /// <summary>
    /// Must be assigned in the inspector, since Start does not look the player up and FixedUpdate
    /// reads it every step.
    /// </summary>
    public Transform player;
    int i;
    public float playerPos;
    /// <summary>
    /// Static flags (faceLeft, enemyDefeated) are shared by every instance of this class; each enemy
    /// keeps its own attack and knockback state.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// With the lowest damage of 2 per hit, 20 HP takes 10 hits, and knockback spaces those hits at
    /// least one second apart.
    /// </summary>
    public float MaxHP = 20f;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public Transform SpawnProjectil;
    public GameObject ProjectilPrefab;
    public GameObject ProjectilRightPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    [SerializeField] private Vector2 enemyPosition;

    /// <summary>
    /// Layer collision ignoring is global in Physics2D, so layers 9 and 10 stop colliding
    /// everywhere once any of these enemies starts.
    /// </summary>
    void Start()
    {

        // Ignore Collitions between objetc on layers mentioned
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Assign the Max Health to the begining of the game
        actualHP = MaxHP;

        // assign the Component Rigidbody2D to the object
        rb2D = GetComponent<Rigidbody2D>();
        
        // Inicial position
        transform.position = new Vector2(transform.position.x, transform.position.y);

        //Check if the enemy is not defeated yet
        enemyDefeated = false;

        // checks if the enemy is NOT on a Knockback state
        EnemyOnKnockBack = false;

        // checks if the enemy is NOT attacking yet
        Attack = false;
        
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {

        
       // 1- xx --- xx +1
       if (player.position.x < transform.position.x)
        {
            
            // chase the player with an offset in the X axis
            enemyPosition = new Vector2(transform.position.x -1.0f, transform.position.y);

        }

       // 1- +1 --- xx xx 
       else if (player.position.x > transform.position.x)
        {

            // chase the player with an offset in the X axis
            enemyPosition = new Vector2(transform.position.x +1.0f, transform.position.y);

        } 

       // 1- y ---  y
       else if (player.position.y < transform.position.y)
        {

            // chase the player with an offset in the Y axis
            enemyPosition = new Vector2(transform.position.x, transform.position.y -1.0f);

        }

       // 1- y +1
       else if (player.position.y > transform.position.y)
        {

            // chase the player with an offset in the Y axis
            enemyPosition = new Vector2(transform.position.x, transform.position.y +1.0f);

        }

        // 1- yy --- y
       else if (player.position.x == transform.position.x)
        {

            // keepsFollowing the player 
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // 1 -  yy
       else if (player.position.y == transform.position.y)
        {

            // Keepsfollowing the player
            enemyPosition = new Vector2(transform.position.x, transform.position.y);

        }

        
        // To Move the Animator paramether
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {

            // Play the animation for Moving left
            animator.SetBool("MoveLeft", true);

            // stops walking to the right 
            animator.SetBool("MoveRight", false);

            // stops  walking to the UP and DOWN sides of the map
            animator.SetBool("MoveUp", false);
            // Only one of the four move flags is left true, so the animator never gets two
            // directions at once from this block.
            animator.SetBool("MoveDown", false);

        }
        else
        if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {

            // Play the animation for Moving right
            animator.SetBool("MoveRight", true);

            // Stops to walk Left side
            animator.SetBool("MoveLeft", false);

            // Stops to walk UP and DOWN sides
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);

        }
        else
        if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
           
            
           // While PlayerScript.ToEvent is not 0 none of these branches run, so the animator keeps
           // whatever flags were last set.
           animator.SetBool("MoveDown", true);
           
           animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
            

        }
        else
        if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            
            
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
            

        }
           
            

 

        // just for calculate the distance
        playerPos = Vector2.Distance(player.position, rb2D.position);


        // Stops the enemy during a KnockBack state
        if (EnemyOnKnockBack)
        {

            // Speed set here is overwritten by the range and attack checks below; only the
            // persecution move reads it before those.
            enemySpeed = 0f;

        }

        // makes the enemy move if he is NOT in a Knockback state
        else if (!EnemyOnKnockBack)
        {

            enemySpeed = 2f;

        }


        // PERSECUTION MODE -------------------------------------------------------
        if (playerPos < rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0  && playerPos > rangeAttack)
        {

            // Persecution runs only between rangeAttack and rangePersecution, so with defaults the
            // enemy chases from under 5 units and halts at 1.
            Vector2 target = new Vector2(player.position.x, player.position.y);

            // Time.deltaTime inside FixedUpdate gives the fixed step, so at speed 2 and a 0.02 s
            // step the enemy moves 0.04 units per physics step.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);

        }

        // CHECK RANGE DISTANCE BETWEET ENEMY AND PLAYER AND STOPS THE ENEMEY ON THE RANGE SET 

        // DISTANCE CLOSE
        if (playerPos < rangeClose)
        {

            // stops the enemy moving around
            enemySpeed = 0f;

        } else {
            
            // gets the enemy to his original enemy speed
            enemySpeed = 2f;

        }

        
        // DISTANCE ATTACK
        if (Attack)
        {

            // stops enemy
            enemySpeed = 0f;

        } 
        
        // checks if the enemy is NOT attacking
        if (!Attack)
        {

            // gets the enemy to his original enemy speed
            enemySpeed = 2f;

        }


        // Checks if the enemy HG & NPC is agro
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0 && !Attack) 
        {

            // This enemy's Attack flag gates this call, so a shot cannot repeat until CanAttack
            // clears it 2.5 seconds later.
            Attacking();

        }

        // Checks if the player is face left
        if (player.position.x < transform.position.x)
        {

            // Enemy goes face to the left side
            transform.localScale = new Vector3(1f, 1f, 1f);
            // A scale of 1 faces left and -1 faces right; when both x values are equal neither
            // branch runs and the last facing is kept.
            faceLeft = true;

        }  
        
        // Checks if the player is face to Right
        if (player.position.x > transform.position.x)
        {

            // Enemy follows the player face to the Right side
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

        }


        // A new RandomizeDrop starts every physics step, but each only advances when i is 0, so
        // one cycle of about 4 seconds runs at a time.
        StartCoroutine(RandomizeDrop());

    }

    /// <summary>
    /// Move is not called in this class; FixedUpdate sets the animator flags itself.
    /// </summary>
    void Move()
    {
        // ENEMY IS ON RANGE FOR PERSECUTION PLAYER

        if (enemyPosition.x < transform.position.x)
        {
            // Play the animation for Moving left
            animator.SetBool("MoveLeft", true);

        }
        else
        if (enemyPosition.x > transform.position.x)
        {
            // Play the animation for Moving right
            animator.SetBool("MoveRight", true);

        }else{

            // Stops walking
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveRight", false);

        }
        if (enemyPosition.y < transform.position.y)
        {

            // Play the animation for Moving down
            animator.SetBool("MoveDown", true);

        }
        else
        if (enemyPosition.y > transform.position.y)
        {

            // Play the animation for Moving up
            animator.SetBool("MoveUp", true);

        }
        else
        {
   
            // Stops walking
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveUp", false);
        }

        float offsetY = enemyPosition.y;
        float localY = transform.position.y;

        float offsetX = enemyPosition.x;
        float localX = transform.position.x;

    }

    /// <summary>
    /// Attack is set before any shot so the cooldown applies even when the player is at the same x
    /// and no projectile is fired.
    /// </summary>
    void Attacking()
    {

        // Checks if the enemy is already attacking
        Attack = true;

        if (player.position.x < transform.position.x)
        {

            // this will launch a bullet to Left side for a enemy facing the Left side
            Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);

        }

        if (player.position.x > transform.position.x)
        {

            // this will launch a bullet to Right side for when the enemy is facing the Right side
           Instantiate(ProjectilRightPrefab, SpawnProjectil.position, SpawnProjectil.rotation);

        }

        StartCoroutine(CanAttack());

    }


    // This waits 2.5 seconds until the enemy can attack again
    IEnumerator CanAttack()
    {

        // Attack belongs to this enemy, so this 2.5 second wait holds back only its own
        // shots.
        yield return new WaitForSeconds(2.5f);

        // Enemy is allowed to attack again
        Attack = false;

    }


    public void ES5Projectil()
    {

    }

    void CheckMoving()
    {
        if(i== 0 || i == 1)
        { 
        
        } else{

        }


    }

    /// <summary>
    /// i goes 0, 1 after 1 s, 2 after another 1 s, and back to 0 after 2 s more; an orb drops only
    /// if defeat lands while i is 2.
    /// </summary>
    IEnumerator RandomizeDrop()
    {

        if (i == 0)
        {
            // wait for 1 second
            yield return new WaitForSeconds(1f);

            i = 1;

            // Same as up with 1 second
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
    /// Every bullet branch needs EnemyOnKnockBack false, so the one second knockback also makes the
    /// enemy ignore further hits.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        // Enemy collision with Bullet from the player
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Particles of impact when the enemy gets damage
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // damaging the enemy
            DownHP();

            //check if the enemy should be Defeated
            CheckHP();

            //enemy KnockBack activation
            EnemyKnocbak();

            //change enemy state
            StartCoroutine(OutOfKnockBack());

            //effect on Sprite when the enemy gets damage
            StartCoroutine(ChangeColorEnemy());

        }
        
        // Enemy collision with Bullet from the player
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            // Particles of impact when the enemy gets damage
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // damaging the enemy
            DownHPb();

            //check if the enemy should be Defeated
            CheckHP();

            //enemy KnockBack activation
            EnemyKnocbak();

            //change enemy state
            StartCoroutine(OutOfKnockBack());

            //effect on Sprite when the enemy gets damage
            StartCoroutine(ChangeColorEnemy());

        }

        // Enemy collision with Bullet from the player
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            // Particles of impact when the enemy gets damage
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // damaging the enemy
            DownHPc();

            //check if the enemy should be Defeated
            CheckHP();

            //enemy KnockBack activation
            EnemyKnocbak();

            //change enemy state
            StartCoroutine(OutOfKnockBack());

            //effect on Sprite when the enemy gets damage
            StartCoroutine(ChangeColorEnemy());

        }

        // Enemy collision with Bullet from the player
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            // Particles of impact when the enemy gets damage
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // damaging the enemy
            DownHPd();

            //check if the enemy should be Defeated
            CheckHP();

            //enemy KnockBack activation
            EnemyKnocbak();

            //change enemy state
            StartCoroutine(OutOfKnockBack());

            //effect on Sprite when the enemy gets damage
            StartCoroutine(ChangeColorEnemy());

        }

        // Enemy collision with Bullet from the player
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            // Particles of impact when the enemy gets damage
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // damaging the enemy
            DownHPe();

            //check if the enemy should be Defeated
            CheckHP();

            //enemy KnockBack activation
            EnemyKnocbak();

            //change enemy state
            StartCoroutine(OutOfKnockBack());

            //effect on Sprite when the enemy gets damage
            StartCoroutine(ChangeColorEnemy());

        }

        // If the enemy touches the player
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {

            // Contact with the player only sets cgType to 10 when PlayerScript.OnHG is 0.
            PlayerScript.cgType = 10;

        }

    }




    /// <summary>
    /// Levels below 5 take the same damage as levels 5 to 14; for example at level 12 a Bullet hit
    /// removes 2 HP and at level 20 it removes 5.
    /// </summary>
    public void DownHP()
    {

        // if the player level is higher than 5 and less than 15 the enemy will recibe this amount less  
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 2; }
        // if the player level is higher than 15 and less than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 3; }
        // if the player level is higher than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 5; }
        else
        { actualHP -= 2; }

    }
    
    public void DownHPb()
    {

        // if the player level is higher than 5 and less than 15 the enemy will recibe this amount less  
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 3; }
        // if the player level is higher than 15 and less than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 5; }
        // if the player level is higher than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 8; }
        else
        { actualHP -= 3; }

    }
    
    public void DownHPc()
    {

        // if the player level is higher than 5 and less than 15 the enemy will recibe this amount less  
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 7; }
        // if the player level is higher than 15 and less than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 9; }
        // if the player level is higher than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 12; }
        else
        { actualHP -= 7; }

    }
    
    public void DownHPd()
    {

        // if the player level is higher than 5 and less than 15 the enemy will recibe this amount less  
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 7; }
        // if the player level is higher than 15 and less than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 9; }
        // if the player level is higher than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 14; }
        else
        { actualHP -= 7; }

    }
    
    /// <summary>
    /// At level 20 a BulletE hit removes 18 HP, so 20 HP needs 2 such hits.
    /// </summary>
    public void DownHPe()
    {

        // if the player level is higher than 5 and less than 15 the enemy will recibe this amount less  
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 10; }
        // if the player level is higher than 15 and less than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 14; }
        // if the player level is higher than 20 the enemy will recibe this amount less 
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 18; }
        else
        { actualHP -= 10; }

    }


    /// <summary>
    /// Defeat is delayed 0.1 s; knockback blocks further hits for 1 s, so only one EnemyDefeat is
    /// scheduled per kill.
    /// </summary>
    public void CheckHP()
    {
        
        enemyDefeated = false;

        // if the Enemy HP is 0 or below it, then the enemy will be defeated
        if (actualHP <= 0)
        {

            // method to defeat the enemy
            Invoke("EnemyDefeat", .1f);

        }

    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particles, orb and experience below
    /// still run after this call.
    /// </summary>
    public void EnemyDefeat()
    {

        // Destroy the enemy from the game level
        Destroy(gameObject);

        // Particles when the enemy is defeated
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // orbe creation
        if (i == 2) { 

        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);

        }

        // Reward to the player by defeting the enemy
        PlayerScript.PlayerExp += 20f;

    }
    
    void EnemyKnocbak()
    {

        // Checks if the enemy is already defeated and if the Knock Back is already False  
        if (!enemyDefeated && !EnemyOnKnockBack)
        {

            // makes the enemy to invert the way he is running a recibing the hit generated by the player
            EnemyOnKnockBack = true;

        }

    }

    // Makes the enemy to change to the original position of the enemy 
    IEnumerator OutOfKnockBack()
    {

        // If knockback is already false when this starts, the coroutine ends at once and leaves
        // the flag unchanged.
        if (EnemyOnKnockBack)
        {

            // makes to wait this seconds until we change him again
            yield return new WaitForSeconds(1f);

            // makes the state in his original places and sitting again
            EnemyOnKnockBack = false;

        }

    }


    // Make the enemy Sprite change its color when recibing an impact 
    IEnumerator ChangeColorEnemy()
    {

        // change the sprite color with changing his opacity
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.29411766f);
        // wait for 2 seconds to bring back the original color to the sprite
        yield return new WaitForSeconds(2f);
        //Color original added to the sprite renderer
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);


    }


    /// <summary>
    /// Gizmos draw only in the editor and show the four ranges around the enemy; they have no
    /// effect in play.
    /// </summary>
    void OnDrawGizmos() // to draw and manipulate the range of production of player at the moment of create the visual
    {

        // color of the shaping is green
        Gizmos.color = Color.green;

        // sets the variables of the range made for the visual and ubication of the enemy
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }


}
