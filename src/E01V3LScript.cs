using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Ranged enemy that chases the player inside rangePersecution, faces them, fires projectiles from
/// an animation event and loses HP per bullet tag. Its state flags belong to each enemy; only
/// faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E01V3LScript : MonoBehaviour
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
    /// faceLeft and enemyDefeated are shared across all instances; the other flags belong to each
    /// enemy, so a hit or an attack freezes or locks only that enemy.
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
        // Must run before EnemyMaxHP reads the level; the result also feeds PLDamage, the base
        // bullet damage.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // enemy.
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
        // The bar is snapped to the real ratio here, so the MoveTowards step has no visible
        // effect; the final RefreshHP sets the target EnemyHPController eases toward.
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
        
        // Measured from the rigidbody position so it matches what MovePosition moves.
        playerPos = Vector2.Distance(player.position, rb2D.position); //Distance between player and enemy.
        
        // enemySpeed is reset every physics step, so editing its inspector value has no lasting
        // effect.
        if (EnemyOnKnockBack) //When the enemy is in KnockBack.
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
            
        }
        // Chasing stops during knockback, while an attack is in progress, or while
        // PlayerScript.ToEvent is non-zero.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 pos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, pos, enemySpeed * Time.deltaTime);
            
               rb2D.MovePosition(newPos);
        }

        // This value is only used by the next step's chase, since it is overwritten by the
        // knockback check above first.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Exactly at rangeAttack neither branch matches, so OnRange keeps its previous value. The
        // last branch is reached only when distance equals rangeAttack, which is not below
        // rangeClose for the default values.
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

        // Flipping the root flips its child canvas too, so the canvas gets the opposite X sign to
        // keep the health bar text readable. When x positions are equal, facing is left unchanged.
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
        // The returned index is discarded, so this call has no effect on drops.
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Called from outside this file, presumably by an animation event. One projectile spawns now
    /// and a second 0.5 s later; Attack stays true for 3 s in total, blocking both chasing and new
    /// attacks.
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
        // Walks i through 0 → 1 → 2 over 2 s, then back to 0 after 2 more s; a coroutine that
        // starts while i is 1 or 2 does nothing.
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
        // Gatling hits are gated on EnemyKnockBack (0.3 s), other weapons on EnemyOnKnockBack (0.1
        // s), so gatling fire lands at most about every 0.3 s. The hit particles spawn at the
        // bullet, not at PointImpact.
        if (col.tag == ("BulletGatlingun") && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);//HitParticle.

            DownHP();
            CheckHP();
            // Each accepted hit restarts knockback and the flash; overlapping coroutines can reset
            // the flags early.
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
        
        // At level 5 PLDamage is 10.5 and MaxHP is 27, so three plain bullets defeat the enemy.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

     
    }
    public void DownHPG() //Enemy hit with Grenade
    {
        // Flat damage that does not scale with player level.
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
        // Several hits within 0.1 s can each queue EnemyDefeat, so the rewards below may be
        // granted more than once.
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
        // speed is 100 per second, so the bar reaches its target within one step in practice.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards (EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamping happens only here, after CheckHP has already used the unclamped value.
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
        // Destroy takes effect at the end of the frame, so the calls below still run and the
        // fields they read are still valid.
        Destroy(gameObject);//Destroy the enemy.
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);//Play the EnemyDefeatParticles.

        // Drops an orb only if the shared drop cycle is at 2 at the moment of defeat.
        if (i == 2) {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Compared exactly to 1, so any other value means no recovery drop.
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
        // Level L gives 2L + 0.5; level 5 → 10.5, level 10 → 20.5.
        PLDamage = PLD * 2 + 1 - .5f;   

        // MaxHP is set only at levels 5, 10, 15, 20 and 25 as 2(PLDamage + 0.5) + 5, i.e. 4L + 6:
        // level 5 → 26... (10.5 + 0.5) × 2 + 5 = 27. At any other level MaxHP keeps its inspector
        // value, and if that is 0 the HP ratio divides by zero.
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
        // EnemyOnKnockBack blocks movement and most hits for 0.1 s; EnemyKnockBack stays set 0.2 s
        // longer and gates only gatling hits.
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
        // Tints yellow for 0.1 s, then turns white at partial alpha for 0.1 s, then resets to
        // opaque white, so any sprite tint set elsewhere is lost.
        Color theColour = new Color(255f/255f, 255f/255f, 170f/255f, 255f/255f); //Yellow color.
        spriteRenderer.color = theColour;
        yield return new WaitForSeconds(.1f);
        Color theColor = new Color(255f/255f, 255f/255f, 255f/255f, 180f/255f); //White
        spriteRenderer.color = theColor;
        yield return new WaitForSeconds(.1f);
        Color theClor = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f); //Reset color
        spriteRenderer.color = theClor;
    }

 /// <summary>
 /// rangeShoot is not drawn.
 /// </summary>
 private void OnDrawGizmos() {
           Gizmos.color = Color.green;
           Gizmos.DrawWireSphere(transform.position, rangeVision);

           Gizmos.DrawWireSphere(transform.position, rangeClose);

           Gizmos.DrawWireSphere(transform.position, rangeAttack);

           Gizmos.DrawWireSphere(transform.position, rangePersecution);
        }
}
