/*
 * Drives an enemy that moves toward the player, fires a projectile when close, loses HP from
 * tagged hits and removes itself with rewards once its HP reaches zero. Start counts the enemy in
 * StageTimeScript.NoEnemiesOnField, sets MaxHP from the player level and fills the HP bar.
 * FixedUpdate then measures the distance to the player each physics step and uses it to move, face
 * the player, set animator flags and call Attacking. OnTriggerEnter2D applies a fixed damage per
 * tag, and CheckHP schedules EnemyDefeat once HP is at or below zero. The actualState field
 * carries the target bar fill from RefreshHP to EnemyHPController, which eases the Image toward
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E02CV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Start overwrites this through EnemyMaxHP, so the inspector value does not decide the enemy's
    /// health.
    /// </summary>
    public float MaxHP = 175f;
    public float actualHP;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2; EnemyDefeat spawns an orb only if it is 2 at
    /// that moment.
    /// </summary>
    private int i;

    /// <summary>
    /// Overwritten on every physics step: 0 while EnemyOnKnockBack is set, 1.5 when
    /// EnemySpeedPurchased is 1, and 2.5 otherwise.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float standardSpeed = 2.5f;
        /// <summary>
        /// Holds the distance to the player in world units, not a position.
        /// </summary>
        public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    /// <summary>
    /// Static, so every instance of this class shares it and the last one to update decides its
    /// value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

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

    public static bool enemyDefeated;
    /// <summary>
    /// EnemyOnKnockBack is true for the first 0.1 s after a hit and blocks most hit tags and all
    /// movement; EnemyKnockBack stays true for 0.3 s and only gates BulletGatlingun hits.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource     audioSource;
    public AudioClip        soundDamage;

    /// <summary>
    /// EnemyPos is recorded when firing, and EnemyPosMove is saved at the end of each FixedUpdate;
    /// when the two differ, EnemyOnMove is set to 1.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    // COMUN ENEMIGOS
    public bool CanMove;

    private Transform colPos;
    
    // Barra de HP --------------------------------------------------
    public float        PLD;
    public float        PLDamage;
    public Image        EnemyHPBarr;                                // Barra HP
    public Text         EnemyMaxHPtext;                             // HP maximo
    /// <summary>
    /// Target bar fill between 0 and 1, written by RefreshHP and read by EnemyHPController.
    /// </summary>
    private float       actualState;
    private float       inicialSpeed = 2f;
    /// <summary>
    /// Largest change in fill per second; with a 0.02 s physics step the step is 2, more than the
    /// whole 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    private float       speed = 100f;
    public Transform    CanvasPos;
    public GameObject   CanvasE;

    // ----------------------------------------------------------------------

    private void Start()
    {
        // EnemyDefeat decrements this counter again.
        StageTimeScript.NoEnemiesOnField++;
            // EnemyMaxHP must run before actualHP is set from MaxHP below.
            PLD = PlayerScript.PlayerLevel;
            EnemyMaxHP();
            
        // Turns off collisions between physics layers 9 and 10 for every object on those layers,
        // not only this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        // Sirve para ajustar posicion inicial
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        CanMove = true;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // After these lines, both the fill and actualState equal actualHP / MaxHP, which is 1
        // right after the reset above.
        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    private void FixedUpdate()
    {
        // Only the first branch changes standardSpeed, lowering it by 1 on each physics step while
        // it holds; the movement below reads enemySpeed instead.
        if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 1)
        {
            standardSpeed = standardSpeed - 1f;
        }else if(GameStatusScript.EnemySpeedPurchased == 1 && GameStatusScript.ItemFSelected == 0)
        {
            standardSpeed = standardSpeed - 0f;
        }else if(GameStatusScript.EnemySpeedPurchased == 0)
        {
            standardSpeed = standardSpeed - 0f;
        }

        animator.SetBool("Move", true);

            EnemyMaxHPtext.text = MaxHP.ToString();
            EnemyHPController();

            CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Measured from the rigidbody position, which is the same position MovePosition moves.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }else if(EnemyOnKnockBack == false)
        {
            if(GameStatusScript.EnemySpeedPurchased == 1)
            {
                enemySpeed = 1.5f;
            }else
            {
                enemySpeed = 2.5f;
                
            }
        }

        // The target is one unit left of the player, whichever side the enemy is on. MoveTowards
        // caps each step at enemySpeed * deltaTime, for example 2.5 * 0.02 = 0.05 units per
        // physics step.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            Vector2 destino = new Vector2(player.position.x - 1, player.position.y);

            Vector2 tmp = Vector2.MoveTowards(rb2D.position, destino, enemySpeed * Time.deltaTime);


            rb2D.MovePosition(tmp);
        }
            
        // The close branch is reached only when the first test fails and playerPos is not above
        // rangeAttack. With the defaults, that means the player is within 1 unit while ToEvent is
        // nonzero. If ToEvent is nonzero at 2 units, OnRange keeps its old value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }

        else if (playerPos > rangeAttack)
        {
            OnRange = false;
            
        }else if(playerPos < rangeClose)
        {
            OnRange = false;
            animator.SetBool("E014CMove", false);
        }

        //FACE TARGET
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale =  new Vector3(0.2f, 0.2f, 1f);

        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale =  new Vector3(-0.2f, 0.2f, 1f);

        }

        // EnemyOnMove is only ever set to 1 here, and only Attacking resets it to 0.
        if(EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1;
        }
        if(EnemyOnMove == 1)
        {
            animator.SetBool("E014CMove", true);
        }else
        {
            animator.SetBool("E014CMove", false);
        }

        // Each later SetBool overrides the earlier ones in the same step, so E014CMove ends true
        // only when CanMove is true and rangeClose < playerPos < rangeVision.
        if(CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }

        if(CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }
        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

            EnemyHPController();

            // A new RandomizeDrop instance starts on every physics step; any instance that finds i
            // nonzero ends at once without waiting.
            StartCoroutine(RandomizeDrop());
            Attacking();

        // Saved here so the comparison with EnemyPos in the next step sees where this step left
        // the enemy.
        EnemyPosMove = new Vector2(this.transform.position.x, this.transform.position.y);
        EnemyOnMovefloat = EnemyOnMove;
    }


    // Metodos de uso del script ----------------------------------------------------

    // Metodo de ataque
    private void Attacking()
    {
        // Attack, OnRange and CanMove belong to each instance of this enemy. Firing locks this
        // enemy out until CanAttack clears them.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Clearing CanMove stops the chase in FixedUpdate, and Attack blocks a second shot
            // until CanAttack finishes.
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0;
            animator.SetBool("E014CMove", false);
            
            GameObject Hgr = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = this.transform.position;

            StartCoroutine(CanAttack());

        }

    }

    IEnumerator CanAttack()
    {

        // Movement resumes 0.5 s after firing, and the next shot is allowed 3 s after firing (0.5
        // + 2.5).
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);


        Attack = false;

    }
    
    // Corrutina que elige al azar el item a soltar -----------------------------------
    IEnumerator RandomizeDrop()
    {
        // One pass holds i at 0 for 1 s, then at 1 for 1 s, then at 2 for 2 s. An enemy defeated
        // during the last 2 s of that 4 s cycle therefore drops an orb.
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

    // ----------------------------------------------------------------------
    // Metodo llamado cuando recibe un trigger desde su collider

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Si el collider es el del disparo, se ejecuta
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
        }
        // Si el collider es el del disparo, se ejecuta
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            
                DownHP();
                CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPb();
                CheckHP();


            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPc();
                CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPd();
                CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPe();
                CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// Damage per tag: Bullet, BulletGatlingun and Splash 18, Grenade 22, BulletB 25, BulletC 34,
    /// BulletD 37, BulletE 43. HP can go negative here and is clamped in EnemyHPController on the
    /// next step. At level 5, MaxHP is 32: one BulletB hit leaves 7 (fill target 7/32 ≈ 0.22), and
    /// a second leaves -18, so CheckHP schedules defeat.
    /// </summary>
    public void DownHP()
    {
            actualHP = actualHP - 18;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPG()
    {
            actualHP = actualHP - 22;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS()
    {
            actualHP = actualHP - 18;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb()
    {
            actualHP = actualHP - 25;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {
            actualHP = actualHP - 34;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd()
    {
            actualHP = actualHP - 37;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
            actualHP = actualHP - 43;
            RefreshHP(actualHP / MaxHP);

    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat is called by name through Invoke after 0.1 s, so renaming that method
            // breaks the call without a compile error.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip=soundDamage;
            audioSource.Play();
        }

    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }

    // Controlar relleno de vida de la barra --------------------------------------
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps actualHP within 0..MaxHP after the DownHP family has changed it.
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
        
        // Destroy takes effect at the end of the frame, so the spawns and counter updates below
        // still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i==2)
        {
            Instantiate(OrbePrefab,   SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Grants 35 experience and 40 score to the player.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
        PlayerScript.Score =    PlayerScript.Score + 40;
        StageTimeScript.NoEnemiesOnField--;
    }

    private void EnemyMaxHP()
    {
        // Only the exact levels 5, 10, 15, 20 and 25 get their own value; any other level, such as
        // 7 or 30, gets 32.
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 32;
        }
        else if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 37;
        }
        else if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 42;
        }
        else if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 47;
        }
        else if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 52;
        }
        else
        {
            MaxHP = 32;
        }
    }

    /// <summary>
    /// Timeline after a hit: both flags are set, EnemyOnKnockBack clears at 0.1 s and
    /// EnemyKnockBack clears at 0.3 s.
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
        // Hit flash: a yellow tint at full opacity, then white at about 70% alpha, then plain
        // white after 0.2 s in total.
        Color colorPajaro = new Color(1, 1, 0.6666667f, 1);

        spriteRenderer.color = colorPajaro;

        yield return new WaitForSeconds(0.1f);

        Color colorPajaro2 = new Color(1, 1, 1, 0.7058824f);

        spriteRenderer.color = colorPajaro2;

        yield return new WaitForSeconds(0.1f);

        Color colorPajaro3 = new Color(1, 1, 1, 1);

        spriteRenderer.color = colorPajaro3;
    }

    // Dibujar la zona de visión
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        // Editor-only rings showing the vision, close, attack and persecution radii around the
        // enemy.
        Gizmos.DrawWireSphere(transform.position, (rangeVision));
        Gizmos.DrawWireSphere(transform.position, (rangeClose));
        Gizmos.DrawWireSphere(transform.position, (rangeAttack));
        Gizmos.DrawWireSphere(transform.position, (rangePersecution));
    }
}
