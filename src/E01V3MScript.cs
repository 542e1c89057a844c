using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Same behaviour as E01V3LScript. Each enemy keeps its own state flags, so enemies of either type do
/// not block each other.
/// </summary>
public class E01V3MScript : MonoBehaviour
{

    [HideInInspector]
    public float enemySpeed = 2.5f; //Speed of the enemy.
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    private float speed = 100f;

    Transform player; //A reference to the player ship.
    public SpriteRenderer spriteRenderer;//To change the color.
    public Animator animator;
    public Rigidbody2D rb2D; //To move the enemy.
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    int i;
    public float DropRecovery; //Random drop, 1 is drop and 0 is not.
    public float[] RandomDrop; //Drop.
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are shared across all instances of this type; the other flags
    /// belong to each enemy, so a hit or attack on one affects only that enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack; //Enemy can't move if is at knockback.
    public bool EnemyKnockBack;
    public bool CanMove;

   
    public Transform EnDefPartic; //The enemy defeat particle position.
    public Transform PointImpact; //The hit particle position.
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab; //The enemy defeat particleSystem prefab.
    public GameObject HitParticlesPrefab; //The hit particleSystem prefab.
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    public AudioSource audioSource; //To enemy sound.
    public AudioClip soundDamage; //Enemy damage sound.

    Transform colPos;
    public float PLD;
    public float PLDamage;//Player damage.

    //Enemy HPBarr
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        // Turns off collisions between layers 9 and 10 for the whole physics world.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        
        player = GameObject.FindGameObjectWithTag("Player").transform; //Find the player ship in the game hierarchy.
        // The bar is snapped to the real ratio, so this MoveTowards has no visible effect.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards (EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP; //Refresh EnemyHPBarr.
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true); //Run animation.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1);
        
        // Measured from the rigidbody position so it matches MovePosition.
        playerPos = Vector2.Distance(player.position, rb2D.position); //Distance between player and enemy.
        
        if (EnemyOnKnockBack) //When the enemy is in KnockBack.
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
            
        }
        // Chasing stops during knockback, during an attack, or while PlayerScript.ToEvent is
        // non-zero.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 pos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, pos, enemySpeed * Time.deltaTime);
            
               rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Exactly at rangeAttack, OnRange keeps its previous value.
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

        // The canvas X scale is the opposite sign of the root's, so the health bar stays readable;
        // facing is unchanged when x positions are equal.
        if (player.position.x < transform.position.x) //El enemigo a la derecha.
        {
            transform.localScale = new Vector3(1, 1, 1); //Rotación.
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(.2f, .2f, 1);//Fix Rotation en el canvas EnemyHP

        }

        else if (player.position.x > transform.position.x) //El enemigo a la izquierda.
        {
            transform.localScale = new Vector3(-1, 1, 1); //Rotación.
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-.2f, .2f, 1);
        }
//Drop recovery
        StartCoroutine(RandomizeDrop());
        // The returned index is discarded.
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and one 0.5 s later; Attack blocks chasing and new attacks for 3 s.
    /// </summary>
    void Attacking() //Attack Animation.
    { 
        
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);//Enemy projectil
            Invoke("SpawnProjectil", 0.5f); //Activate Projectil.
            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil() //Enemy Projectil.
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);//Enemy projectil.
    }
    IEnumerator CanAttack() //Enemy can't move while is in Attack.
    {
        yield return new WaitForSeconds(.5f); 
        CanMove = true; //Can move
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

//His drop
    IEnumerator RandomizeDrop()
    {
        // Cycles i through 0 → 1 → 2 → 0 over 4 s; does nothing when it starts with i at 1 or 2.
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;

        if (i == 1)
        {
            yield return new WaitForSeconds(1);
            i = 2;
            if (i == 2)
            {
                yield return new WaitForSeconds(2);
                i = 0;
            }
        }

        }
    }
//Hi bullet, From "Gatlingun" down the code it's the same, but with differents bullets.
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits use the longer 0.3 s EnemyKnockBack gate; other weapons use the 0.1 s one.
        if (col.tag == ("BulletGatlingun") && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);//HitParticle.

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack()); //Out of KnockBack.
            StartCoroutine(ChangeColorEnemy()); //Change color enemy when he is hit.
        }
        if (col.tag == ("Bullet") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,PointImpact.rotation);//HitParticle.

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == ("BulletB") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);//HitParticle.

            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == ("BulletC") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);//HitParticle.

            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == ("BulletD") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);//HitParticle.

            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == ("BulletE") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);//HitParticle.

            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == ("Grenade") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,PointImpact.rotation);//HitParticle.

            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == ("Splash") && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);//HitParticle.

            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

//Down HP, and bullet
    public void DownHP(){
        
        // At level 5, 10.5 damage against 27 MaxHP means three hits to defeat.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

     
    }
    public void DownHPG() //Enemy hit with Grenade
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS() //Enemy hit with Splash
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb() //Enemy hit with BulletB
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);

        
    }
    public void DownHPc() //Enemy hit with BulletC
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd() //Enemy hit with BulletD
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);

        
    }
    public void DownHPe() //Enemy hit with BulletE
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);

  
    }

    public void CheckHP() //Check if enemy is defeated
    {
        enemyDefeated = false;
        // Hits landing within 0.1 s can each queue EnemyDefeat, granting rewards more than once.
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f); //EnemyDefeat
        }
        else{
        audioSource.clip = soundDamage; //Audio.
        audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage) //Enemy health bar decrease
    {
        actualState = healthPercentage;
    }    

    void EnemyHPController() //Enemy HP controller.
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards (EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP) //When the enemy is full in health
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat() //When the enemy is defeated
    {
        // Destroy is deferred to the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);//Destroy the enemy.
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);//Play the EnemyDefeatParticles.

        // Drops an orb only if the shared cycle is at 2 at the moment of defeat.
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 15f; //Add exp
        PlayerScript.Score += 10; //Add score
    }
    
    
//This code is to adjust the enemie HP for each player level.
    void EnemyMaxHP()
    {
       PLD = PlayerScript.PlayerLevel;
        // Level L gives 2L + 0.5.
        PLDamage = PLD * 2 + 1 - .5f;   

        // Only levels 5, 10, 15, 20 and 25 set MaxHP, as 4L + 6 (level 10 → 46). Other levels keep
        // the inspector value; if that is 0, the HP ratio divides by zero.
        if (PlayerScript.PlayerLevel == 5) {
        
        MaxHP = (PLDamage+.5f) * 2 + 5;
            
        } 
        if (PlayerScript.PlayerLevel == 10) {
            
            MaxHP = (PLDamage+.5f) * 2 + 5;
        } 
        if (PlayerScript.PlayerLevel == 15) {
           
             MaxHP = (PLDamage+.5f) * 2 + 5;
            
        } 
        if (PlayerScript.PlayerLevel == 20) {
            
             MaxHP = (PLDamage+.5f) * 2 + 5;
        } 
        if (PlayerScript.PlayerLevel == 25) {
            
            MaxHP = (PLDamage+.5f) * 2 + 5;
        }       
    }  


//Enemy KnockBack.
    IEnumerator OutOfKnockBack()
    {
        // The movement lock lasts 0.1 s; the gatling gate lasts 0.3 s.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
     
    }

//Change color when the enemy is hit.
    IEnumerator ChangeColorEnemy()
    {
        // Any other sprite tint is overwritten by the final opaque white.
        Color theColour = new Color(255f/255f, 255f/255f, 170f/255f, 255f/255f); //Yellow color.
        spriteRenderer.color = theColour;
        yield return new WaitForSeconds(.1f);
        Color theColor = new Color(255f/255f, 255f/255f, 255f/255f, 180f/255f); //White
        spriteRenderer.color = theColor;
        yield return new WaitForSeconds(.1f);
        Color theClor = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f); //Reset color
        spriteRenderer.color = theClor;
    }

 private void OnDrawGizmos() {
           Gizmos.color = Color.green;
           Gizmos.DrawWireSphere(transform.position, rangeVision);

           Gizmos.DrawWireSphere(transform.position, rangeClose);

           Gizmos.DrawWireSphere(transform.position, rangeAttack);

           Gizmos.DrawWireSphere(transform.position, rangePersecution);
        }
}
