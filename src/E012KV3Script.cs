using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Static fields in this class (faceLeft, enemyDefeated) are shared by every instance. OnRange,
/// Attack and both knock-back flags belong to each enemy, so one enemy's attack cooldown or
/// knock-back does not apply to the others.
/// </summary>
public class E012KV3Script : MonoBehaviour
{
    // Declaration of the variables

    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;

    Transform player;

    public float enemySpeed = 3f; //Enemy speed variable

    public float enemyStandardSpeed = 3f;

    public float rangeVision = 6f; // Defines the vision range for the enemy

    public float rangeClose = 1f; // Defines the closeness range for the enemy

    public float rangeAttack = 2f; // Defines the attack range for the enemy

    public float rangePersecution = 6.5f; // Defines the persecution range for the enemy

    public float closeSpeed;

    int i;

    public float DropRecovery;

    public float[] RandomDrop;


    public float MaxHP = 40f; // Defines the  amount of life for the enemy

    public float playerPos;

    public static bool faceLeft; //Enemy's face direction

    public bool OnRange; //Variable that check if the enemy is in a range to player

    public bool Attack;

    public float actualHP;



    //Projectiles

    public Transform EnDefPartic;

    public Transform PointImpact; //Defines the point of the enemy that is going to be damaged by the projectiles

    public Transform SpawnOrbe;

    public Transform ProjectilSpawn;

    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;

    public GameObject HitParticlesPrefab;

    public GameObject OrbePrefab;

    public GameObject ProjectilPrefab;

    public GameObject DropRecoveryPrefab;


    //Enemy state

    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

    public AudioSource audioSource; //Defines the audio source component for including the sounds in the enemy

    public AudioClip soundDamage; //Defines the audio clip for the damage sound effect


    Transform colPos;

    //Player level damage

    public float PLD;

    public float PLDamage;



    private float inicialSpeed = 2f;

    //enemy HP BarR

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float speed = 100f;

    private float actualState;


    public Transform CanvasPos;

    public GameObject CanvasE;




    // Method called when the scene is started
    void Start()
    {

        // enemyStandardSpeed is only read in FixedUpdate while no knock-back is active. Whatever
        // value this leaves is the chase speed.
        if(GameStatusScript.EnemySpeedPurchased == 1) //If the enemy speed is purchased
        {
            enemyStandardSpeed -= 1; //Enemy speed decreases by 1 unit
        }
        else //Else
        {
            enemyStandardSpeed = 2f; //Sets the enemy standard speed to its initial value

        }

        // PLD must be set before EnemyMaxHP runs, because MaxHP and PLDamage are both derived from
        // the player level read here.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        // This turns off collisions between layers 9 and 10 for the whole physics world, not just
        // for this enemy.
        Physics2D.IgnoreLayerCollision(9,10);
        // actualHP starts full only after EnemyMaxHP has computed MaxHP. Swapping these two lines
        // would start the enemy at the Inspector value.
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        //Keep the enemy position on the 2D plane
        transform.position = new Vector2(transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag ("Player").transform; //Get the component for the player

        // actualState is the target the bar animates toward in EnemyHPController. It is reset to
        // the real ratio by RefreshHP a few lines down.
        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar is set directly to the health ratio, so it does not visibly fill up on spawn. At
        // full health this is 1.
        EnemyHPBarr.fillAmount = actualHP/ MaxHP;
        RefreshHP(actualHP/ MaxHP);

    }

    void FixedUpdate()
    {
        // Move is switched on every physics step and then switched off again below when the player
        // is out of range or too close. The last write in the step wins.
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        // This runs before any damage handling in the same step, so the bar and clamp react to
        // hits from the previous step.
        EnemyHPController();

        // The health canvas follows CanvasPos one world unit higher and is repositioned every step
        // rather than parented.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);

        playerPos = Vector2.Distance(player.position, rb2D.position); //Takes the vector distance from the player to  the own enemy

        // During the 0.1 s knock-back window the speed becomes closeSpeed. Otherwise it becomes
        // enemyStandardSpeed.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //Vision or persecution range
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 playerPosition = new Vector2(player.position.x, player.position.y);


            // MoveTowards never overshoots the player. With speed 2 and a 0.02 s step, the enemy
            // moves at most 0.04 units per step.
            Vector2 newPositionEnemy = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime); //Move it to the player
            rb2D.MovePosition(newPositionEnemy);
            animator.SetBool("Move",true);
        }
        if(playerPos > rangePersecution)
        {
            animator.SetBool("Move",false);
        }

         //Persecution or close range
        if(playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move",false);
        }
        else
        {
            enemySpeed = 3;
        }

        //Attack range
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        //Flip the enemy sprite to the left

        if (player.position.x < transform.position.x) //If the player is atthe  left side of its own position
        {
            transform.localScale = new Vector3(1f, 1f, 1f); //Flip the enemy to the left side

            faceLeft = true;

            // The canvas scale keeps the sign that matches the parent's x scale, so the health bar
            // and text are not shown mirrored.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);


        }



        //Flip the enemy to the right

        else if (player.position.x > transform.position.x) //If the player is at the right side of its own position
        {
            transform.localScale = new Vector3(-1f, 1f, 1f); //Keep the enemy to the right side

            faceLeft = false;

             CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);

        }

        // A new RandomizeDrop coroutine is started every physics step. Only the ones that begin
        // while i is 0 wait and change i.
        StartCoroutine(RandomizeDrop()); //Start method for the drop


        int randomObject = UnityEngine.Random.Range(0, RandomDrop.Length); 

    }

    //Enemy attack method

    void Attacking()
    {
        // Set Attack before spawning so that a second call in the same step cannot fire twice.
        Attack = true;


        animator.SetTrigger("E07ATrigger");


        // The projectile takes the spawn point's rotation, so its direction depends on how
        // ProjectilSpawn is oriented in the prefab.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());



    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    void CheckMoving()
    {
        if (i == 0 || i ==1)
        {
        }


    }

    /// <summary>
    /// i cycles 0 to 1 after 1 s, to 2 after 2 s, and back to 0 after 4 s. EnemyDefeat drops an orb
    /// only if i is 2 at that moment.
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


    //This code works when the GameObject of the enemy collides with another object tagged as a player projectile
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling bullets are gated by EnemyKnockBack, which stays true for 0.3 s after a hit. The
        // other projectile types are gated by EnemyOnKnockBack, which stays true for only 0.1 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)          //If the  enemy collides with a bullet of the player
        {

            // Gatling hit particles appear at the bullet's position. All other types use
            // PointImpact.
            colPos = col.transform;




            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "Bullet" && EnemyOnKnockBack == false)          //If the  enemy collides with a bullet of the player
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)          //If the  enemy collides with a bullet of the player
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)          //If the  enemy collides with a bullet of the player
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletD" && EnemyOnKnockBack == false)          //If the  enemy collides with a bullet of the player
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletE" && EnemyOnKnockBack == false)          //If the  enemy collides with a bullet of the player
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)          //If the  enemy collides with a grenade of the player
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

             StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "Splash" && EnemyOnKnockBack == false)          //If the  enemy collides with a splash of the player
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS(); //Call the downHP bar method
            CheckHP(); //Call the enemy HP check method

             StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }


    }

    //Method for decreasing the enemy's HP bar

    public void DownHP()
    {
        // PLDamage is fixed at Start from the player level. Example: level 4 gives 12.5 damage per
        // basic bullet.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPG()
    {
        // Grenade damage is a flat 20, independent of player level.
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPS()
    {
        // Splash damage is a flat 12, independent of player level.
        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb() //DownHP method for the Bullet B type of projectile
    {
        // Bullet types B to E add 1, 2, 3 and 5 to PLDamage. At level 4 that is 13.5, 14.5, 15.5
        // and 17.5.
        actualHP = actualHP - (PLDamage+1);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc() //DownHP method for the Bullet C type of projectile
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);

    }

     public void DownHPd() //DownHP method for the Bullet D type of projectile
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPe() //DownHP method for the Bullet E type of projectile
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);

    }

    //Enemy HP check method

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)              //If the enemy life is equal or less than zero
        {
            // EnemyDefeat is called by its name as a string after 0.1 s. Renaming that method
            // stops defeat from happening.
            Invoke("EnemyDefeat", 0.1f);

        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
            //Play the damage sound
        }




    }

    // Method for refreshing the enemy adjust this accordly too the MaxHP of each enemy

    public void RefreshHP(float healthPercentage)
    {
        // This only sets the target. EnemyHPController moves the visible bar toward it on later
        // physics steps.
        actualState = healthPercentage;
    }

    //Enemy HPBar Controller
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step is speed × deltaTime. With 100 and a 0.02 s physics step it is 2, which is
            // larger than the whole 0–1 fill range, so the bar reaches the target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        //Clamp the value of the health

        if (actualHP >= MaxHP) //If the enemy's hp is equal or greater than the max HP
        {
            actualHP = MaxHP; //Sets the actual HP to its max value

        }
        if (actualHP < 0) //If the actual HP is less than 0
        {
            actualHP = 0; //Set the actual HP to 0

        }

    }


    public void EnemyDefeat() // Method that defines the  destruction enemy
    {
        //Destroy the enemy
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb drops only if the RandomizeDrop cycle happens to be at i == 2 when defeat runs.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // DropRecovery is compared exactly to 1. Any other value, including fractional ones, gives
        // no recovery drop.
        if(DropRecovery == 1) //If the drop recovery variable is set to 1
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //Sum the exp player for destroying the enemy

        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp =  PlayerScript.PlayerExp + 20;
            PlayerScript.Score =  PlayerScript.Score + 23;
        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp =  PlayerScript.PlayerExp + 16;
            PlayerScript.Score =  PlayerScript.Score + 19;
        }

    }

    //Method for enemy MaxHealth

    private void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;

        // PLDamage = 3 × level + 0.5. Level 4 gives 12.5, and level 10 gives 30.5.
        PLDamage = (PLD*3) + 1- 0.5f;




        // Every level band uses the same formula, MaxHP = 3 × (PLDamage + 0.5) − 1 = 9 × level +
        // 2. Level 4 gives 38, and level 10 gives 92.
        if(PlayerScript.PlayerLevel < 5) //If the player level is less than 5
        {
            MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) //If the player level is greater or equal than 5 and is less than 10
        {
           MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) //If the player level is greater or equal than 10 and is less than 15
        {
           MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) //If the player level is greater or equal than 15 and is less than 20
        {
            MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) //If the player level is greater or equal than 20 and is less than 25
        {
            MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

        if(PlayerScript.PlayerLevel >= 25) //If the player level is greater or equal than 25
        {
            MaxHP = ((PLDamage + 0.5f)*3)-1;
        }

    }

    //Enemy out of knock back


    IEnumerator OutOfKnockBack()
    {
        // Both flags are set together. Only EnemyOnKnockBack clears after 0.1 s, and
        // EnemyKnockBack stays set for another 0.2 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;

    }

    IEnumerator ChangeColorEnemy()
    {

        // The hit flash lasts 0.2 s in two frames: first a yellow tint, then partial transparency,
        // then back to full opaque white.
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);




    }

    void OnDrawGizmos() //Graphic visualization of the ranges of vision, close, attack and persecution
    {

        // Draw green spheres at the transform's position
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
        

    }


}
